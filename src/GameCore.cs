using UnityEngine;
using UnityEngine.SceneManagement;

public class GameCore : MonoBehaviour {

	public static GameCore instance;

	// The block atlas.
	public Material main_material;

	void Awake () {
		instance = this;
	}

	public void ShowMessage (string str) {
		FindObjectOfType<ManageUI> ().SetMessage (str);
	}

	/// <summary>
	/// The title's continue button: the scene starts again and Landscape loads the saved world.
	/// </summary>
	public void ContinueWorld () {
		GlobalVars.saved_exists = true;
		SceneManager.LoadScene (0);
	}
}
