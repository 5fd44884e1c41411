using System.Collections;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Lives on the object named and tagged "Global" from Title on and survives every section change.
/// It changes sections through the loading screen, keeps the local top tens, and holds the
/// settings of the top-score server and the iOS bridge.
/// </summary>
[System.Serializable]
public class Global : MonoBehaviour
{
	// Global lives from Title on, so Title is the section until the first setSection.
	private string currentSection = "Title";
	private string nextSection = string.Empty;

	private ObjectiveC objectiveC = new ObjectiveC();

	private string game = "artillery";
	private string databaseEnvironment = "live";

	public virtual void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	//------------------------------------------
	// Sections
	//------------------------------------------

	/// <summary>
	/// The loading screen destroys the current section and, 0.25 s later, starts loadSection.
	/// </summary>
	public virtual void setSection(string name)
	{
		nextSection = name;

		// Popups leave the game paused.
		Time.timeScale = 1;

		// A loading screen left over from a section change that has not finished yet is replaced,
		// so only one loads the next section.
		GameObject oldLoading = GameObject.Find("LoadingScreen");
		if (oldLoading)
		{
			oldLoading.name = "LoadingScreenOld";
			Destroy(oldLoading);
		}

		GameObject loading = new GameObject("LoadingScreen");
		loading.AddComponent(typeof(LoadingScreen));
	}

	/// <summary>
	/// Loads the pending section next to the objects that persist ("Global", "LoadingScreen",
	/// "MusicMenus", "NetworkEngine"). Gameplay and GameOver remove the loading screen themselves
	/// once they are ready; for every other section it goes once the level is in.
	/// </summary>
	public virtual IEnumerator loadSection()
	{
		currentSection = nextSection;

		Application.LoadLevelAdditive(currentSection);

		yield return null;

		if (currentSection != "Gameplay" && currentSection != "GameOver")
		{
			GameObject loading = GameObject.Find("LoadingScreen");
			if (loading)
			{
				Destroy(loading);
			}
		}
	}

	public virtual string GetCurrentSceneName()
	{
		return currentSection;
	}

	//------------------------------------------
	// Store, Game Center and connection
	//------------------------------------------

	/// <summary>
	/// Only the store can tell: nothing else makes this true.
	/// </summary>
	public virtual bool GetFullVersion()
	{
		return GetObjectiveC().isPurchased("fullversion");
	}

	public virtual bool getInternetConnection()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public virtual ObjectiveC GetObjectiveC()
	{
		return objectiveC;
	}

	//------------------------------------------
	// Top scores
	//------------------------------------------

	/// <summary>
	/// Inserts the score into the local top ten of its level (0 single player, 1 pass and play,
	/// 2 online, 3 horde): PlayerPrefs "score_level_rank", rank 1 to 10 best first, each
	/// "name|accuracy|winLoss|difficulty|points" as TopScores reads it. A score ties below the
	/// equal scores already saved, and the lower ranks shift down. Online scores also go to the
	/// top-score server. ownPlayer is not needed here: every caller passes a score of this
	/// device's own player or of a local pass-and-play player.
	/// </summary>
	public virtual void CheckScore(string name, string accuracy, string winLoss, int score, int difficulty, int level, bool ownPlayer)
	{
		string entry = name + "|" + accuracy + "|" + winLoss + "|" + difficulty + "|" + score;

		int rank = 0;
		for (int i = 1; i <= 10; i++)
		{
			string saved = PlayerPrefs.GetString(GetScoreKey(level, i));
			if (string.IsNullOrEmpty(saved) || score > GetPoints(saved))
			{
				rank = i;
				break;
			}
		}

		if (rank != 0)
		{
			for (int i = 10; i > rank; i--)
			{
				string above = PlayerPrefs.GetString(GetScoreKey(level, i - 1));
				if (!string.IsNullOrEmpty(above))
				{
					PlayerPrefs.SetString(GetScoreKey(level, i), above);
				}
			}
			PlayerPrefs.SetString(GetScoreKey(level, rank), entry);
		}

		if (level == 2)
		{
			StartCoroutine(SubmitScore(name, accuracy, winLoss, score, difficulty));
		}
	}

	private string GetScoreKey(int level, int rank)
	{
		return "score_" + level + "_" + rank;
	}

	/// <summary>
	/// The points of a saved row; a row that cannot be read counts as lower than any score.
	/// </summary>
	private float GetPoints(string saved)
	{
		string[] fields = saved.Split('|');
		float points;
		if (fields.Length < 5 || !float.TryParse(fields[4], out points))
		{
			return float.MinValue;
		}
		return points;
	}

	/// <summary>
	/// Posts an online score to the top-score server, under the level "online" that the online tab
	/// of TopScores asks for. The server answers "OK"; a failure is only logged.
	/// </summary>
	private IEnumerator SubmitScore(string name, string accuracy, string winLoss, int score, int difficulty)
	{
		WWWForm form = new WWWForm();
		form.AddField("game", getGame());
		form.AddField("level", "online");
		form.AddField("environment", getDatabaseEnvironment());
		form.AddField("hash", getHash());
		form.AddField("name", name);
		form.AddField("accuracy", accuracy);
		form.AddField("winLoss", winLoss);
		form.AddField("difficulty", difficulty.ToString());
		form.AddField("points", score.ToString());

		WWW www = new WWW(getDatabaseURL() + "submitscore.php", form);
		yield return www;

		if (www.error != null)
		{
			Debug.Log("Unable to submit the score: " + www.error);
		}
		else if (www.text != "OK")
		{
			Debug.Log("Unable to submit the score: " + www.text);
		}
	}

	/// <summary>
	/// The top-score server's base URL, ending in "/": the environment variable TOPSCORE_URL, or
	/// the stand-in server on this machine.
	/// </summary>
	public virtual string getDatabaseURL()
	{
		string url = System.Environment.GetEnvironmentVariable("TOPSCORE_URL");
		if (string.IsNullOrEmpty(url))
		{
			url = "http://127.0.0.1:8642/";
		}
		if (!url.EndsWith("/"))
		{
			url = url + "/";
		}
		return url;
	}

	public virtual string getGame()
	{
		return game;
	}

	public virtual string getDatabaseEnvironment()
	{
		return databaseEnvironment;
	}

	/// <summary>
	/// MD5 of game and environment as lowercase hex; it names the table, it is not a secret.
	/// </summary>
	public virtual string getHash()
	{
		return System.Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(game + databaseEnvironment)));
	}
}
