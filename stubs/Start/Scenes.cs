// Part of the start (a stand-in for the engine's player and the unwritten scenes): the levels and
// prefabs of the game as tables of names, in the form Builder.cs reads. Art stays blank: a
// renderer has a plain material, and labels are TextMeshes. The screen is 1152 x 768 world units
// around each camera (orthographic size 384). Gameplay keeps its field around the origin and its
// HUD 2000 units up, each with its own camera; Instructions' bonus list and Multiplayer's host
// list have a second camera far off to the side.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Supplies the game's levels and prefabs as indented text tables for Builder to turn into objects,
/// where Unity would load saved scene and prefab assets. Program.Boot installs Scenes.Build as
/// Host.LevelBuilder, which creates the objects of each level being loaded. On its first call,
/// Build makes the prefab tables once. It then fills the {pages}, {bonuslist} and {audio}
/// placeholders from the "|" and ":" tables below, builds the level, and wires each empty
/// GameObject field to a prefab. Builder reads Macros and Templates while it parses, so every
/// "%name" or "+name" token must match a key here or the dictionary lookup throws.
/// </summary>
static class Scenes
{
    public static readonly Dictionary<string, string> Macros = new Dictionary<string, string>
    {
        ["difficulty"] = "dn=OnTouchDownDifficultyBtn out=OnTouchOutDifficultyBtn up=OnClickDifficulty",
        ["tab"] = "dn=OnTouchDownMenuBtn out=OnTouchOutMenuBtn up=OnClickNavigation",
        ["menu"] = "AudioManager PopupManager SingleTouch",
        ["attack"] = "C=220,90 TouchButton AttackButton",
    };

    public static readonly Dictionary<string, string> Templates = new Dictionary<string, string>
    {
        ["camera"] = "Camera 0,0,-1000 cam=0",
        ["menu"] = "Camera 0,0,-1000 cam=0\nBackground 0,0,200 R\nSfxClickButton A",
        ["unit"] = "Sprite R\nBox C=40,60\nSfxShoot A\nSfxDie A",
        ["popup"] = "Bg 0,225,10 R C=1152,768",
        ["name"] = "Bg 0,0,10 R C=1152,768 up=OnClickPopup:\nTitle 0,120 \"ENTER YOUR NAME\"\nTextName 0,30 \"\"\nBtnOk 0,-120 \"OK\" b=OnClickAccountButton",
        ["attacks"] = @"Blocker 0,0,-20 C=1000,110 R
Panel 0,0,5 C=1100,120 R
BtnBarricade -360,0 ""BARRICADE"" %attack mouseDownArgument=barricade
BtnMissle -120,0 ""MISSILE"" %attack mouseDownArgument=missle
BtnTank 120,0 ""TANK"" %attack mouseDownArgument=tank
BtnTroops 360,0 ""TROOPS"" %attack mouseDownArgument=troops
Cancels 0,70 ""MISSILES ONLY""",
        ["defenses"] = @"BtnDefense1 0,100 ""DEFENSE"" C=110,90 DefenseButton
BtnDefense2 0,0 ""DEFENSE"" C=110,90 DefenseButton
BtnDefense3 0,-100 ""DEFENSE"" C=110,90 DefenseButton",
    };

    static readonly Dictionary<string, string> Levels = new Dictionary<string, string>
    {
        ["SyteNia"] = @"SyteNia SyteNia AudioManager +camera
  SyteNiaLogo ""SYTENIA"" TouchButton
  SfxShoot1 A
  SfxShoot2 A",

        ["Plow"] = @"Plow Plow AudioManager +camera
  PlowLogo ""PLOW""
  SfxShoot A",

        ["Title"] = @"Title#Section Title AudioManager SingleTouch +camera
  Soldiers 0,-120,50 R
  General1 -180,-40 ""GENERAL""
  General2 250,-40 ""GENERAL""
  Logo 0,266 ""ARTILLERY""
  BtnLaunch 0,-340 ""LAUNCH"" b=OnClick
    Glow R
  MusicTitle A",

        ["Home"] = @"Home#Section Home %menu +menu
  Illustration -300,0,100 R
  Menu 300,0
    BtnSinglePlayer 0,225 ""SINGLE PLAYER"" b=OnClick
    BtnPassAndPlay 0,135 ""PASS AND PLAY"" b=OnClick
    BtnMultiPlayer 0,45 ""MULTIPLAYER"" b=OnClick
    BtnTopScores 0,-45 ""TOP SCORES"" b=OnClick
    BtnOptions 0,-135 ""OPTIONS"" b=OnClick
    BtnInstructions 0,-225 ""INSTRUCTIONS"" b=OnClick
  MenuSinglePlayer 300,0,-50
    Panel 0,0,10 R C=320,620
    BtnSinglePlayerMenu 0,90 ""VS COMPUTER"" b=OnClick
    BtnHoard 0,0 ""HORDE MODE"" b=OnClick
    BtnBack 0,-90 ""BACK"" b=OnClick
  PopupEnterNameHome 0,0,-300 PopupEnterNameHome +name",

        ["Options"] = @"Options#Section Options %menu +menu
  Header -250,330 ""OPTIONS""
  EndLeft -450,0
  EndRight -50,0
  Music -250,190
    Label 0,60 ""MUSIC VOLUME""
    SliderMusic 0,0,-10 ""<>"" C=70,70 dn=OnClickSlider
  Sfx -250,40
    Label 0,60 ""EFFECTS VOLUME""
    SliderSfx 0,0,-10 ""<>"" C=70,70 dn=OnClickSlider
  Account -250,-150
    Label 0,70 ""PLAYER NAME""
    TextCurrentName 0,20 """"
    BtnResetAccount 0,-70 ""CHANGE NAME"" b=OnClickAccountButton
  BtnBack -450,-330 ""BACK"" b=OnClick
  Menu 300,120
    Label 0,130 ""DIFFICULTY""
    BtnEasy 0,50 ""EASY"" %difficulty
    BtnMedium 0,-40 ""MEDIUM"" %difficulty
    BtnHard 0,-130 ""HARD"" %difficulty
  BtnRestore 300,-330 ""RESTORE DEFAULTS"" b=OnClickBtnRestore
  PopupEnterNameOptions 0,0,-300 PopupEnterNameOptions +name",

        ["Instructions"] = @"Instructions#Section Instructions InstructionsBonusScroller TouchToMouseDown %menu +menu
  Camera2 0,9850,-1000 cam=1,200
  Scroller 0,30,50 C=1152,560 dn=collide:
{pages}  BtnBack -450,-330 ""BACK"" b=OnClickNavigation
  BtnNext 450,-330 ""NEXT"" b=OnClickNavigation
  BtnHome 0,-330 ""HOME"" b=OnClick
  Pane 0,10000
{bonuslist}",

        ["TopScores"] = @"TopScores#Section TopScores TouchToMouseDown %menu +menu
  Header -400,340 ""TOP SCORES""
  Menu 100,280
    BtnPlaySingle -300,0 ""SINGLE PLAYER"" C=190,50 %tab
    BtnPlayPass -100,0 ""PASS AND PLAY"" C=190,50 %tab
    BtnPlayHoard 100,0 ""HORDE"" C=190,50 %tab
    BtnPlayOnline 300,0 ""ONLINE"" C=190,50 %tab
  Scores 0,200
  BtnBack -450,-330 ""BACK"" b=OnClick
  BtnGameCenter 450,-330 ""GAME CENTER"" b=OnClick",

        ["Multiplayer"] = @"Multiplayer#Section Multiplayer %menu +menu
  ListCamera 2000,-250,-1000 cam=1
  Header -300,330 ""MULTIPLAYER""
  Text -300,200 ""HOST A GAME OR JOIN ONE""
  BtnHost -300,50 ""HOST GAME""
    Btn R C=240,70 dn=OnBtnHostDown: out=OnBtnHostOut: up=OnClick:BtnHost
  BtnRefresh -300,-80 ""REFRESH"" b=OnClick
  BtnBack -450,-330 ""BACK"" b=OnClick
  ArrowTop 2500,100 R
  ArrowBottom 2500,-560 R
  ListArea 2325,-280,50 R C=450,560 dn=collide:
  List 2000,0
    Categories
      Device 150,0 ""DEVICE""
      PlayerName 300,0 ""HOST""
  Menu 4000,-250
    Waiting 300,100 ""WAITING FOR AN OPPONENT""
    BtnHostCancel 300,-100 ""CANCEL"" b=OnClick",

        ["GameOver"] = @"GameOver#Section GameOver %menu +menu
  Illustration -300,0,100 R
  Header -300,300 ""GAME OVER""
  Score1 -300,120
    PlayerName -100,0 """"
    Score 150,0 """"
  Score2 -300,40
    PlayerName -100,0 """"
    Score 150,0 """"
  Menu 300,0
    BtnHome 0,100 ""HOME"" b=OnClick
    BtnPlayAgain 0,0 ""PLAY AGAIN"" b=OnClick
    BtnTopScores 0,-100 ""TOP SCORES"" b=OnClick",

        ["Gameplay"] = @"Gameplay#Section Gameplay %menu
  Gameplay_Camera 0,0,-1000 cam=0
  Sky 450,0,900 s=2600,900 R
  Tiles
  Troops
  Tanks
  Missles
  Barricades
  Exhausts
  Explosions
  HUD 0,2000
    HUD_Camera 0,0,-1000 cam=1
    Tint 0,0,-250 s=1152,768 R
    ScoreBackground 0,330,20 R
    TextPlayer1 -460,355 """"
    TextScore1 -460,320 """"
    TextAccuracy1 -300,355 """"
    TextWinLoss1 -300,320 """"
    TextPlayer2 460,355 """"
    TextScore2 460,320 """"
    TextAccuracy2 300,355 """"
    TextWinLoss2 300,320 """"
    WindBackground 0,335,20 R
    WindIcon 0,305 s=44,20 R
    TextWind 0,345 """"
    TimerBackground 0,280,20 R
    TimerBackground2 0,280,20 R
    MatchMaking 0,250,20 R
    Timer 0,280 s=0,10 R
    Jammer_Player_1 -460,250 ""JAMMED"" Jammer
    Jammer_Player_2 460,250 ""JAMMED"" Jammer
    BtnPause 520,260 ""PAUSE"" C=110,50 up=Pause:1
    BtnSkipContainer 0,-290,20
      BtnSkip ""SKIP DEFENSE"" C=260,60 dn=OnTouchDownBtnSkipDefense: out=OnTouchOutBtnSkipDefense: up=OnClickBtnSkipDefense:
    AttacksFreedonia 0,-648 AttacksMenu +attacks
    AttacksSylvania 0,-648 AttacksMenu +attacks
    DefensesFreedonia -500,60 DefensesMenu +defenses
    DefensesSylvania 500,60 DefensesMenu +defenses
    Drag_Arrow 0,0,110
      Arrow 60,0 R AnimationArrow
    BtnPlaceMissle 0,0,60 ""TOUCH AND DRAG TO AIM"" C=1152,768 dn=initDirectMissle:
    BtnPlaceBarricade 0,0,60 ""TOUCH THE FIELD TO PLACE THE BARRICADE"" C=1152,768 dn=placeBarricade:
    BtnDragCamera 0,0,100 C=1152,768 dn=initDragCamera:
{audio}",
    };

    /// <summary>The popups, each with its own tag so its buttons find it; the contents slide to
    /// y 225 (205 for the buy popup) under a root that puts them mid-screen.</summary>
    const string Popups = @"PopupBuyFullVersion#PopupBuyFullVersion 0,-225,-300 PopupBuyFullVersion +popup
  Contents 0,205
    Title 0,150 ""UNLOCK THE FULL VERSION AND HORDE MODE""
    TxtPrice 0,-164 """"
    BtnBuyIt 150,-240 ""BUY IT"" b=OnClick
    BtnNoThanks -150,-240 ""NO THANKS"" b=OnClick
PopupConfirmQuit#PopupConfirmQuit 0,-225,-300 PopupConfirmQuit +popup
  Contents 0,225
    Title 0,100 ""QUIT TO THE HOME SCREEN?""
    BtnOkay 150,-150 ""OKAY"" b=OnClick
    BtnCancel -150,-150 ""CANCEL"" b=OnClick
PopupGameCenter#PopupGameCenter 0,-225,-300 PopupGameCenter +popup
  Contents 0,225
    Title 0,150 ""GAME CENTER""
    BtnScores 0,50 ""LEADERBOARD"" b=OnClick
    BtnAchievements 0,-50 ""ACHIEVEMENTS"" b=OnClick
    BtnClose 0,-150 ""CLOSE"" b=OnClick
PopupGameOver#PopupGameOver 0,-225,-300 PopupGameOver +popup
  Contents 0,225
    TxtMessage 0,100 """"
    ImgMessage 0,100 ""GAME OVER"" R-
    BtnOk 0,-150 ""OK"" b=OnClick
PopupHint#PopupHint 0,-225,-300 PopupHint +popup
  Contents 0,225
    TxtMessage 0,100 ""HINT: TOUCH THE FIELD TO AIM OR TO PLACE""
    BtnOk 150,-150 ""OK"" b=OnClick
    BtnDontShow -150,-150 ""DON'T SHOW AGAIN"" b=OnClick
PopupMessage#PopupMessage 0,-225,-300 PopupMessage +popup
  Contents 0,225
    TxtMessage 0,60 """"
    TxtMessage2 0,0 """"
    BtnOk 0,-150 ""OK"" b=OnClick
PopupPause#PopupPause 0,-225,-300 PopupPause +popup
  Contents 0,225
    Title 0,100 ""PAUSED""
    BtnResume 150,-150 ""RESUME"" b=OnClick
    BtnQuit -150,-150 ""QUIT"" b=OnClick";

    /// <summary>The prefabs of one side ($S is Freedonia or Sylvania).</summary>
    const string Side = @"Base_$S T=200,200 Base
  Bg 0,0,5 R
  Fg 0,0,-5 ""BASE $S""
  Flag 0,90 R-
  Smoke1 -50,40 R BaseSmoke
  Smoke2 50,40 R BaseSmoke
  Smoke3 -50,-20 R BaseSmoke
  Smoke4 50,-20 R BaseSmoke
  SfxCrumble A
Tank_$S#Tank_$S ""TANK"" Tank +unit
Squad_$S Squad
  Troop_1#Troop_$S 0,0 ""TROOP"" Troop +unit
  Troop_2#Troop_$S -30,0 ""TROOP"" Troop +unit
  Troop_3#Troop_$S -60,0 ""TROOP"" Troop +unit
Missle_$S C=30,30 Missle
  Sprite R
  ExhaustPoint -60,0
  SfxShoot A
  SfxShout A
Barricade_$S#Barricade_$S C=40,96 Barricade
  Sprite ""BARRICADE""
  SfxAppear A
  SfxCrumble A";

    const string Others = @"MusicMenus A
Exhaust s=30,30 R Exhaust
Nuke_Blast C=160,160 NukeBlast
  Sprite ""BOOM""
  SfxExplode A
ListItem
  Device 150,0 ""DEVICE""
  PlayerName 300,0 """"
  BtnSelect 470,0 ""JOIN"" C=120,40 up=SelectGame:0 BtnMultiplayerGameSelect";

    const string Tiles = "Flat Dirt Ramp_Down_1 Ramp_Down_2 Ramp_Down_3 Ramp_Up_1 Ramp_Up_2 Ramp_Up_3";

    /// <summary>The bonus labels (name and points), also listed on the last Instructions page.</summary>
    const string Bonuses = "Mass Destruction:+500|Can Opener:+1000|Blitz:+1000|Double:+500|Turkey:+1000|Ham Bone:+1500|Five Bagger:+2500|Collateral Damage:+500|Squatter:+2500|Surgical Strike:+25000|TKO:|Unacceptable Losses:-2500|War Of Attrition:+2500|Victory:";

    /// <summary>The top-score rows and headers: columns of each kind, and each column's place and title.</summary>
    const string Lists = "SinglePlayer:Rank PlayerName Accuracy Score Difficulty|PassAndPlay:Rank PlayerName Accuracy Score|MultiPlayer:Rank PlayerName WinLoss Accuracy Score";
    const string Columns = "Rank:-480:RANK|PlayerName:-400:NAME|WinLoss:-120:WIN/LOSS|Accuracy:20:ACCURACY|Score:200:SCORE|Difficulty:380:DIFFICULTY";

    const string Pages = "MISSILES:TOUCH MISSILE, THEN TOUCH AND DRAG TO AIM; LET GO TO FIRE|BARRICADES:TOUCH BARRICADE, THEN TOUCH THE FIELD TO PLACE IT|TANKS:A TANK DRIVES TO THE ENEMY AND FIRES AT UNITS AND THE BASE|SQUADS:FIVE TROOPS AT THE ENEMY BASE FORCE A SURRENDER|DEFENSES:A DAMAGED BASE EARNS A JAMMER, EMP OR CONFUSE|BONUSES:DRAG THE LIST TO SEE EVERY BONUS";

    const string Audio = "MusicGameplay SfxClickButton SfxDeployTank SfxDeployTroops SfxEmp SfxConfuse SfxJammer SfxSwitchSides SfxGameOver MusicWinFreedonia MusicWinSylvania";

    static Dictionary<string, GameObject> prefabs, hudPopups;

    /// <summary>Host.LevelBuilder: creates the objects of the level that is being loaded.</summary>
    public static void Build(string level)
    {
        Console.WriteLine("level: " + level);
        if (prefabs == null) MakePrefabs();
        string spec = Levels[level]
            .Replace("{pages}", Lines(Pages, (p, i) => "  Page" + (i + 1) + " 0,30\n    Label -250,250 \"" + p[0] + "\"\n    Text 0,60 \"" + p[1] + "\""
                + (i == 5 ? "\n    BonusList 250,-80,-5 R C=500,300 dn=InitScroll:" : "")) + "\n")
            .Replace("{bonuslist}", Lines(Bonuses, (b, i) => "    Row" + (i + 1) + " 0," + (-100 * i) + " \"" + b[0].ToUpperInvariant() + " " + b[1] + "\""))
            .Replace("{audio}", Lines(Audio.Replace(' ', '|'), (a, i) => "  " + a[0] + " A"));
        List<GameObject> made = Builder.Build(spec, null, false);
        if (level == "Multiplayer" && !GameObject.Find("NetworkEngine"))
            made.AddRange(Builder.Build("NetworkEngine keep NetworkView NetworkEngine", null, false));
        // Unity keeps prefab references assigned in the saved scene; here Wire fills only those
        // GameObject fields still empty, by their names. In Gameplay the hudPopups table is
        // searched before prefabs, so a popup field gets the copy raised 2000 units to sit under
        // the HUD camera rather than the one at the origin.
        if (level == "Gameplay") Builder.Wire(made, hudPopups, prefabs);
        else Builder.Wire(made, prefabs);
    }

    static void MakePrefabs()
    {
        string spec = Popups + "\n" + Others + "\n" + Side.Replace("$S", "Freedonia") + "\n" + Side.Replace("$S", "Sylvania") + "\n"
            + Lines(Tiles.Replace(' ', '|'), (t, i) => "Tile_" + t[0] + "#Tile s=232,126 R") + "\n"
            + Lines(Bonuses, (b, i) => "Bonus_" + b[0].Replace(' ', '_') + " Bonus\n  Sprite \"" + b[0].ToUpperInvariant() + "\"\n  Text 0,-40 \"" + b[1] + "\"") + "\n"
            + Lines(Lists, (l, i) => Row("ListItem", l, false) + "\n" + Row("Header", l, true));
        prefabs = Builder.Prefabs(spec, Vector3.zero);
        // The popups are built a second time, 2000 units up to match the HUD in the Gameplay
        // level, under the same keys as the first set, so the order of tables given to Wire
        // decides which copy a field receives.
        hudPopups = Builder.Prefabs(Popups, new Vector3(0, 2000, 0));
        Builder.Wire(prefabs.Values, prefabs);
    }

    /// <summary>A top-score row or header prefab of one kind ("Kind:Column Column ...").</summary>
    static string Row(string prefix, string[] list, bool titles)
    {
        return prefix + list[0] + list[1].Split(' ').Select(column => Columns.Split('|').Select(c => c.Split(':')).First(c => c[0] == column))
            .Select(c => "\n  " + c[0] + " " + c[1] + ",0 \"" + (titles ? c[2] : "") + "\"").Aggregate(string.Concat);
    }

    /// <summary>One spec line (or lines) for each "a:b" entry of a "|" separated table.</summary>
    static string Lines(string table, Func<string[], int, string> line)
    {
        return string.Join("\n", table.Split('|').Select((entry, i) => line(entry.Split(':'), i)));
    }
}
