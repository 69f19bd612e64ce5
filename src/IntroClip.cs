using UnityEngine;
using System.Collections;

public class IntroClip : MonoBehaviour {

	// Use this for initialization
	void Start () {
		//Check if we are running a supported platform
		#if UNITY_ANDROID || UNITY_IPHONE || UNITY_WP8
			//Play the intro video
			 Handheld.PlayFullScreenMovie("intro720.mp4", Color.black, FullScreenMovieControlMode.Hidden);
		#endif
		StartCoroutine( callgame() );
	}

	private IEnumerator callgame()
	{
		yield return new WaitForSeconds( 0.1f );
		Application.LoadLevel("MainMenu_new");
	}
}
