using UnityEngine;

[System.Serializable]
public class Squad : MonoBehaviour {
	/// <summary>
	/// Children are matched by exact name, so a squad missing any of "Troop 1" to "Troop 3" fails
	/// when Awake reads its Troop component.
	/// </summary>
	private GameObject troop1;
	private GameObject troop2;
	private GameObject troop3;
	
	private Troop troop1Script;
	private Troop troop2Script;
	private Troop troop3Script;

	public void Awake () {
		foreach (Transform child in transform) {
			switch (child.gameObject.name) {
				case "Troop 1":
					troop1 = child.gameObject;
					break;
				case "Troop 2":
					troop2 = child.gameObject;
					break;
				case "Troop 3":
					troop3 = child.gameObject;
					break;
			}
		}
		
		troop1Script = troop1.GetComponent<Troop>();
		troop2Script = troop2.GetComponent<Troop>();
		troop3Script = troop3.GetComponent<Troop>();
	}

	/// <summary>
	/// The squad drives its troops through UpdateFromSquad once per frame. A destroyed troop tests
	/// false and is skipped.
	/// </summary>
	public void Update () {
		if (troop1)
		troop1Script.UpdateFromSquad();
		if (troop2)
		troop2Script.UpdateFromSquad();
		if (troop3)
		troop3Script.UpdateFromSquad();
		
		// Destroyed child objects compare equal to null, so this becomes true once all three
		// troops are gone.
		if (!troop1 && !troop2 && !troop3) {
			//  Self destroys when the squad is empty.
			Destroy(gameObject);
		}
	}
}
