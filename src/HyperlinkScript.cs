using UnityEngine;

/// <summary>
/// Opens a fixed URL in the system browser as soon as this object starts.
/// </summary>
public class HyperlinkScript : MonoBehaviour
{
	// Use this for initialization
	void Start () {
		TriggerDownload ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	public void TriggerDownload(){
		Application.OpenURL("https://files.example/s/download/image.png?dl=1");
	}
}
