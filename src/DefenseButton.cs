/*
 * Shows one defense slot as a tile of a 4 by 4 texture atlas, taking the column from the held
 * defense and the row from the side and press state, and on a valid tap asks its parent
 * DefensesMenu to use the slot.
 */
using UnityEngine;

[System.Serializable]
public class DefenseButton : MonoBehaviour
{
    private int uvAnimationTileX = 4;
    private int uvAnimationTileY = 4;
    private Vector2 spriteSize;
    private int spriteRow;
    private int spriteColumn;
    private int startColumn;

    private GameObject section;
    private Gameplay sectionScript;

    private NetworkEngine networkEngine;

    private bool pressing;

    private string side = "";

    private string defense;

    private DefensesMenu menu;

    public virtual void Awake ()
    {
        startColumn = spriteColumn;
        spriteSize = new Vector2 (1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);

        section = GameObject.FindWithTag("Section");
        sectionScript = (Gameplay) section.GetComponent(typeof(Gameplay));
        menu = (DefensesMenu) transform.parent.gameObject.GetComponent(typeof(DefensesMenu));
        var parent = menu.gameObject.name;

        // Side comes from the parent menu's name; any other name leaves side empty, which the row
        // choices treat like Sylvania.
        if(parent == "DefensesFreedonia")
        {
            side = "Freedonia";
        }
        else if(parent == "DefensesSylvania")
        {
            side = "Sylvania";
        }

        OnTouchOut();

        SetDefense("none");
    }

    public virtual void Start ()
    {
        if(sectionScript.GetGameMode() == GameMode.Multiplayer)
        {
            networkEngine = (NetworkEngine) GameObject.Find("NetworkEngine").GetComponent(typeof(NetworkEngine));
        }
    }


    public virtual void OnTouchDown ()
    {
        if(defense == "none")
            return;

        // In game mode 1 a press counts only while GetIsTurn is true and no defense has been
        // chosen; in other modes only while GetIsTurn is false.
        if(sectionScript.GetGameMode() == 1)
        {
            if(!sectionScript.GetIsTurn())
                return;
            if(sectionScript.GetChoseDefense())
                return;
        }
        else
        {
            if(sectionScript.GetIsTurn())
                return;
        }

        // Freedonia uses row 0 idle and 1 pressed, Sylvania 2 idle and 3 pressed.
        if(side == "Freedonia")
            spriteRow = 1;
        else
            spriteRow = 3;


        pressing = true;
        renderAnimation();
    }

    public virtual void OnTouchOut ()
    {
        if(side == "Freedonia")
            spriteRow = 0;
        else
            spriteRow = 2;

        pressing = false;

        renderAnimation();
    }

    public virtual void OnTouchUp ()
    {
        // A release acts only after an accepted OnTouchDown, and in game mode 1 the turn is
        // checked again, so a turn change mid-press cancels the use.
        if(!pressing)
            return;

        pressing = false;

        if(side == "Freedonia")
            spriteRow = 0;
        else
            spriteRow = 2;

        renderAnimation();

        if(sectionScript.GetGameMode() == 1 && !sectionScript.GetIsTurn())
            return;

        menu.UseDefense(gameObject.name);
    }

    public virtual void OnComputerPlayerUse ()
    {
        menu.UseDefense(gameObject.name);
    }


    public virtual void SetDefense (string type)
    {
        defense = type;

        switch (defense)
        {
        case "none":
            spriteColumn = 0;
            break;
        case "confuse":
            spriteColumn = 1;
            break;
        case "emp":
            spriteColumn = 2;
            break;
        case "jammer":
            spriteColumn = 3;
            break;
        }

        renderAnimation();
    }

    public virtual void renderAnimation ()
    {
        // Each tile is a quarter of the texture each way with row 0 at the top: row 0 gives a y
        // offset of 0.75, row 3 gives 0, and the emp column 2 gives x 0.5.
        Vector2 v = new Vector2(spriteColumn * spriteSize.x, 1f - spriteSize.y - spriteRow * spriteSize.y);
        renderer.material.SetTextureOffset("_MainTex", v);
        renderer.material.SetTextureScale("_MainTex", spriteSize);
    }
}
