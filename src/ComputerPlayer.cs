/*
 * Plays a side for the computer through two coroutines that this class never starts itself. Attack
 * waits a delay set by difficulty, game mode and a random roll, then places a missile, barricade,
 * tank or squad through Gameplay and lights the matching Sylvania attack button. Defend waits, may
 * press one Sylvania defense slot, and stands down if Attack has begun meanwhile.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ComputerPlayer : MonoBehaviour
{
    private Gameplay sectionScript;
    private AttacksMenu attacksSylvania;
    private DefensesMenu defensesSylvania;
    private GameObject baseFreedonia;
    private GameObject baseSylvania;
    /// <summary>
    /// Read from the saved "difficulty" setting in Awake; GetInt gives 0 when the key is missing.
    /// The delays and SetMissleRandomizer expect 0, 1 or 2.
    /// </summary>
    private int difficulty;
    private int missleRandomizer;
    /// <summary>
    /// Set by Attack and cleared at the start of Defend; Defend checks it after its wait.
    /// </summary>
    private bool attacking;

    public virtual void Awake ()
    {
        sectionScript = (Gameplay) gameObject.GetComponent(typeof(Gameplay));
        attacksSylvania = (AttacksMenu) GameObject.Find("AttacksSylvania").GetComponent(typeof(AttacksMenu));
        defensesSylvania = (DefensesMenu) GameObject.Find("DefensesSylvania").GetComponent(typeof(DefensesMenu));
        difficulty = PlayerPrefs.GetInt("difficulty");
        SetMissleRandomizer();
    }

    public virtual void Start ()
    {
        // Finds the instantiated bases by their clone names; PlaceBarricade reads both, so it
        // needs Start to have run with both present.
        baseFreedonia = GameObject.Find("Base Freedonia(Clone)");
        baseSylvania = GameObject.Find("Base Sylvania(Clone)");
    }

    public virtual System.Collections.IEnumerator Defend ()
    {
        attacking = false;

        // The difficulty read in Awake; mode 3 rereads the setting below.
        var difficultyComputer = difficulty;

        if(sectionScript.GetGameMode() == 3)
        {
            difficultyComputer = PlayerPrefs.GetInt("difficulty");

            if(difficultyComputer == 1)
            {
                if(sectionScript.GetJammerFreedoniaCount() == 0)
                {
                    // Integer Random.Range excludes the upper bound, so this yields 1 or 2 and the
                    // jammer is used half the time when the Freedonia jammer count is zero.
                    var randomJammer = Random.Range(1,3);
                    if(randomJammer == 1)
                        sectionScript.UseDefense("jammer", "Freedonia");
                }
            }
            yield break;
        }
        else
        {
            // Waits 3 seconds on easy, 2 on medium, 1 on hard.
            var timer = 2 + (1 - difficultyComputer);
            yield return new WaitForSeconds(timer);
        }

        if(sectionScript.GetGameOver())
            yield break;

        if(attacking)
            yield break;

        var defenseToUse = 0;
        var defenseEmp = 0;
        var defenseConfuse = 0;
        var defenseJammer = 0;

        var numCards = 0;
        var numEmp = 0;
        var numConfuse = 0;
        var numJammer = 0;

        var iseven = false;


        var newDefenses = new string[0];
        string defRead = null;

        var tempDefensesSylvania = new UnityScript.Lang.Array();

        // Collects the filled slots in order and, per defense kind, counts copies and keeps the
        // last slot holding it.
        for(var i = 1; i <= 3; i++)
        {
            defRead = defensesSylvania.GetDefense(i);
            if(defRead != "none")
            {
                tempDefensesSylvania.Push(defensesSylvania.GetDefense(i));
            }

            // Number owned
            switch(defRead)
            {
                case "emp":
                    defenseEmp = i;
                    numEmp++;
                    break;
                case "confuse":
                    defenseConfuse = i;
                    numConfuse++;
                    break;
                case "jammer":
                    defenseJammer = i;
                    numJammer++;
                    break;
            }

        }
        newDefenses = (string []) tempDefensesSylvania.ToBuiltin(typeof(string));

        // defenseToUse only gates whether a defense is used now, not which slot: with 3 held it is
        // always 1, with 2 it is 1 half the time, with 1 a third of the time, and with none it
        // stays 0.
        if(newDefenses.Length == 3)
        {
            defenseToUse = 1;
        }
        else if(newDefenses.Length == 2)
        {
            defenseToUse = Random.Range(1,3);
        }
        else if(newDefenses.Length == 1)
        {
            defenseToUse = Random.Range(1,4);
        }

        // Randomly pick when to use
        if(defenseToUse == 1)
        {
            iseven = true;
        }
        if(iseven)
        {
            var defToUse = 0;
            // On hard the priority is confuse against five or more Freedonia troops, emp against
            // more than two tanks, then jammer whenever one is held, then emp or confuse against
            // any unit; if none applies nothing is used.
            if(difficultyComputer == 2)
            {
                var troopsSize = sectionScript.GetTroopsFreedonia().Length;
                var tanksSize = sectionScript.GetTanksFreedonia().Length;
                var jammerCount = sectionScript.GetJammerFreedoniaCount();

                if(troopsSize >= 5 && numConfuse != 0) // Use confuse
                    defToUse = defenseConfuse;
                else if(tanksSize > 2 && numEmp != 0) // Use emp
                    defToUse = defenseEmp;
                else if(jammerCount == 0 && numJammer != 0) // Use jammer
                    defToUse = defenseJammer;
                else if(numJammer != 0) // use jammer always
                    defToUse = defenseJammer;
                else if(tanksSize != 0 && numEmp != 0) // Use emp
                    defToUse = defenseEmp;
                else if(troopsSize != 0 && numConfuse != 0 ) // Use confuse
                    defToUse = defenseConfuse;
                if(defToUse == 0)
                    yield break;
            }
            else
            {
                // On other difficulties defToUse is still 0, so the highest filled slot is chosen:
                // 3, else 2, else 1.
                if(defToUse == 0)
                {
                    defToUse = 3;
                    var def = defensesSylvania.GetDefense(defToUse);
                    if(def == "none")
                    {
                        defToUse = 2;
                        def = defensesSylvania.GetDefense(defToUse);
                    }

                    if(def == "none")
                    {
                        defToUse = 1;
                        def = defensesSylvania.GetDefense(defToUse);
                    }
                }
            }
            var btnDefense = defensesSylvania.GetDefenseButton(defToUse);

            // Pressing through the button lets the menu apply the defense and empty the slot,
            // without the touch and turn checks a player faces.
            btnDefense.OnComputerPlayerUse();
        }

        yield return null;
    }

    public virtual System.Collections.IEnumerator Attack ()
    {
        attacking = true;

        var t = sectionScript.GetTroopsSylvania().Length;
        var p = sectionScript.GetTanksSylvania().Length;

        // Base delay is 4 seconds on easy, 3 on medium, 2 on hard.
        var timer = 3 + (1 - difficulty);
        var randomMove = Random.Range(1,4);

        // On medium or hard, while Sylvania has units, roll 2 waits 3 + difficulty and roll 3
        // waits 3 + 3 × difficulty, so hard may wait 5 or 9 seconds.
        if(difficulty != 0)
        {
            if(t != 0 || p != 0)
            {
                switch(randomMove)
                {
                    // Attack
                    case 1:
                        break;
                    case 2:
                        timer = 3 + difficulty;
                        break;
                    case 3:
                        timer = 3 + (difficulty*3);
                        break;
                }
            }
        }


        // Game mode 3 replaces the delay: roll 1 waits 1 second, roll 2 waits 3 − difficulty, roll
        // 3 waits 5 − 2 × difficulty; on hard all three give 1.
        if(sectionScript.GetGameMode() == 3)
        {
            switch(randomMove)
            {
                // Attack
                case 1:
                    timer = 1;
                    break;
                case 2:
                    timer = 3 - difficulty;
                    break;
                case 3:
                    timer = 5 - (difficulty*2);
                    break;
            }
        }

        yield return new WaitForSeconds(timer);

        if(sectionScript.GetGameOver())
            yield break;

        var placeMove = 0;

        var tf = sectionScript.GetTroopsFreedonia().Length;
        var pf = sectionScript.GetTanksFreedonia().Length;

        t = sectionScript.GetTroopsSylvania().Length;
        p = sectionScript.GetTanksSylvania().Length;
        var b = sectionScript.GetBarricadesSylvania().Length;
        var c = sectionScript.GetJammerSylvaniaCount();

        // Algorithm Decision
        if(difficulty != 0)
        {
            // Above easy, a tank answers strong Freedonia tanks or troops while Sylvania's tanks
            // are few, else a squad answers five or more troops while Sylvania has fewer than six.
            if(pf >= 2 && p < 3)
                placeMove = 3;
            else if(tf >= 5 && p <= 2)
                placeMove = 3;
            else if(tf >= 5 && t < 6)
                placeMove = 4;
        }

        // Random.Range(1,5) gives 1 to 4: missile, barricade, tank or squad, as in the switch
        // below.
        if(placeMove == 0)
            placeMove = Random.Range(1,5);

        // Game mode 3 overrides the choice with 1 or 2 plus 2, so only a tank or a squad.
        if(sectionScript.GetGameMode() == 3)
        {
            placeMove = Random.Range(1,3);
            placeMove = placeMove + 2;
        }

        switch(placeMove)
        {
            case 1:
                PlaceMissle();
                attacksSylvania.SetButtonOn("missle");
                break;

            case 2:
                sectionScript.placeBarricade();
                attacksSylvania.SetButtonOn("barricade");
                break;

            case 3:
                sectionScript.placeTank();
                attacksSylvania.SetButtonOn("tank");
                break;

            case 4:
                sectionScript.placeSquad();
                attacksSylvania.SetButtonOn("troops");
                break;
        }

        yield return null;
    }


    /// <summary>
    /// Aims by writing the drag arrow's length and angle directly, lets Gameplay.placeMissle fire,
    /// then hides the arrow.
    /// </summary>
    private void PlaceMissle()
    {
        sectionScript.initDirectMissle();

        var dragArrow = sectionScript.GetDragArrow();

        var scaleX = 0.94f;
        var degrees = 125;
        var maxDegrees = 10;

        // The jammer charge for this shot is taken by Gameplay.placeMissle; the maxDegrees change
        // is not read afterwards.
        if(sectionScript.GetJammerSylvaniaCount() != 0)
        {
            maxDegrees += 10;
        }

        var random = Random.Range(0,10);

        // Spread grows as difficulty falls: 40 on easy, 20 on medium, 0 on hard, plus a random 0
        // to 9.
        var intervals = (2 - difficulty)*20;

        var i = (random + intervals);
        // On medium with random 5, i is 25, xOffset runs from −12.5 to 11.5 and scaleX from 0.815
        // to 1.055; degrees lands between 125 and 149.
        var xOffset = Random.Range(0, i)-((float)i/2);
        scaleX += (xOffset/100);

        var j = (random + intervals);
        var degOffset = Random.Range(0, j);
        degrees += degOffset;

        Vector3 scale = dragArrow.transform.localScale;
        scale.x = scaleX;
        dragArrow.transform.localScale = scale;
        scale = dragArrow.transform.localScale;
        scale.y = dragArrow.transform.localScale.x;
        dragArrow.transform.localScale = scale;
        Vector3 angles = dragArrow.transform.localEulerAngles;
        angles.z = degrees;
        dragArrow.transform.localEulerAngles = angles;

        sectionScript.placeMissle();
        dragArrow.SetActiveRecursively(false);
        SetMissleRandomizer();
    }

    /// <summary>
    /// New x is Freedonia's x + 150 + half the gap between the two margins + up to another half;
    /// with bases at 0 and 1000 the gap is 700 and x falls between 500 and 850.
    /// </summary>
    public virtual void PlaceBarricade (GameObject barricade)
    {
        var margin = 150;
        var diff = Vector2.Distance(new Vector2(baseFreedonia.transform.position.x + margin, 0), new Vector2(baseSylvania.transform.position.x - margin, 0));
        var halfDiff = diff/2;
        var offset = (diff/2);
        var newX = baseFreedonia.transform.position.x + margin + Random.Range(0f, offset) + halfDiff;
        Vector3 position = barricade.transform.position;
        position.x = newX;
        barricade.transform.position = position;
    }


    /// <summary>
    /// Maps difficulty 0, 1, 2 to 15, 10, 5; any other value keeps the previous setting.
    /// </summary>
    private void SetMissleRandomizer ()
    {
        switch(difficulty)
        {
            case 0: // easy
                missleRandomizer = 15;
                break;
            case 1: // medium
                missleRandomizer = 10;
                break;
            case 2: // hard
                missleRandomizer = 5;
                break;
        }

    }
}
