/*
 * Holds one side's three defense slots as strings, "none" marking an empty one, and keeps the
 * three child DefenseButtons showing the same values. AddDefense fills the first empty slot,
 * UseDefense applies a slot's defense to the opponent through Gameplay and empties it, and
 * GetDefense and GetDefenseButton let ComputerPlayer inspect and press slots by index 1 to 3.
 */
using UnityEngine;

[System.Serializable]
public class DefensesMenu : MonoBehaviour
{
    private GameObject section;
    private Gameplay sectionScript;
    private NetworkEngine networkEngine;
    private Camera hudCamera;

    private bool selected;

    private DefenseButton btnDefense1;
    private DefenseButton btnDefense2;
    private DefenseButton btnDefense3;

    private string defense1 = "none";
    private string defense2 = "none";
    private string defense3 = "none";

    private GameObject sfxClickButton;

    private string currentAction = "";
    private string opponent = "";

    public virtual void Awake ()
    {
        SetCameras();

        section = GameObject.FindWithTag("Section");
        sectionScript = (Gameplay) section.GetComponent(typeof(Gameplay));

        sfxClickButton = GameObject.Find("SfxClickButton");

        // Buttons are matched by exact child names; the same names identify the slot when a button
        // calls UseDefense.
        foreach(Transform child in transform)
        {
            var childName = child.gameObject.name;

            if(childName == "BtnDefense1")
            {
                btnDefense1 = (DefenseButton) child.gameObject.GetComponent(typeof(DefenseButton));
            }
            else if(childName == "BtnDefense2")
            {
                btnDefense2 = (DefenseButton) child.gameObject.GetComponent(typeof(DefenseButton));
            }
            else if(childName == "BtnDefense3")
            {
                btnDefense3 = (DefenseButton) child.gameObject.GetComponent(typeof(DefenseButton));
            }
        }

        // The opponent is Sylvania only for the Freedonia menu; every other menu targets
        // Freedonia.
        if(gameObject.name == "DefensesFreedonia")
            opponent = "Sylvania";
        else
            opponent = "Freedonia";
    }

    public virtual void Start ()
    {
        if(sectionScript.GetGameMode() == GameMode.Multiplayer)
        {
            networkEngine = (NetworkEngine) GameObject.Find("NetworkEngine").GetComponent(typeof(NetworkEngine));
        }

        // Each button already showed "none" from its own Awake; this shows the slot values once
        // every Awake has run.
        btnDefense1.SetDefense(defense1);
        btnDefense2.SetDefense(defense2);
        btnDefense3.SetDefense(defense3);
    }

    public virtual void Select (bool @bool)
    {
        selected = @bool;
        // Hiding the menu deactivates every child button as well.
        gameObject.SetActiveRecursively(@bool);
    }


    public virtual string AddDefense (string type)
    {
        // Slots fill in order 1, 2, 3; the held type is returned on success and "none" when all
        // three are full.
        if(defense1 == "none")
        {
            defense1 = type;
            btnDefense1.SetDefense(type);
            return type;
        }
        else if(defense2 == "none")
        {
            defense2 = type;
            btnDefense2.SetDefense(type);
            return type;
        }
        else if(defense3 == "none")
        {
            defense3 = type;
            btnDefense3.SetDefense(type);
            return type;
        }

        return "none";
    }

    public virtual string UseDefense (string btnName)
    {
        // The defense is applied before the slot is cleared, since afterwards the slot reads
        // "none"; an unknown name changes nothing.
        switch(btnName)
        {
        case "BtnDefense1":
            sectionScript.UseDefense(defense1, opponent);
            defense1 = "none";
            btnDefense1.SetDefense("none");
            break;
        case "BtnDefense2":
            sectionScript.UseDefense(defense2, opponent);
            defense2 = "none";
            btnDefense2.SetDefense("none");
            break;
        case "BtnDefense3":
            sectionScript.UseDefense(defense3, opponent);
            defense3 = "none";
            btnDefense3.SetDefense("none");
            break;
        }

        return null;
    }

    /// <summary>
    /// Indexes outside 1 to 3 return null rather than "none".
    /// </summary>
    public virtual string GetDefense (int index)
    {
        switch(index)
        {
            case 1:
                return defense1;
            case 2:
                return defense2;
            case 3:
                return defense3;
        }
        return null;
    }
    public virtual DefenseButton GetDefenseButton (int index)
    {
        switch(index)
        {
            case 1:
                return btnDefense1;
            case 2:
                return btnDefense2;
            case 3:
                return btnDefense3;
        }
        return null;
    }

    private void SetCameras ()
    {
        // Keeps the camera named "HUD Camera"; if several share the name, the last in
        // Camera.allCameras wins.
        var cameras = Camera.allCameras;
        for (var i = 0; i < cameras.Length; i++)
        {
            var c = cameras[i];
            var name = c.name;
            switch(name)
            {
                case "HUD Camera":
                    hudCamera = c;
                    break;
            }
        }
    }
}
