/*
 * Keeps one looping music source that lasts across scene loads and is shared through static
 * fields. It picks the clip from the saved stage number, and other code can stop, restart or fade
 * it.
 */
using UnityEngine;

public class BGM : MonoBehaviour
{
	public AudioClip mainBgm;

	public AudioClip mainBgm2;
	
	public AudioClip mainBgm3;
	
	public static AudioSource musicAudio;
	
	/// <summary>
	/// Only the first copy to wake sets this; later copies destroy themselves but still finish
	/// Awake, so their clip choice still reaches the shared source.
	/// </summary>
	static bool instance = false;
	
	public static bool audioFadeOut;
	
	void Awake()
	{
		
		if( instance ) 
		{
			Destroy(gameObject);	
		}
		else
		{
			DontDestroyOnLoad(gameObject);
			
			instance = true;
		}
		
		if( !musicAudio )
		{
			musicAudio=gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
			musicAudio.loop=true;
			SetStage(PlayerPrefs.GetInt("Stage",0));
			musicAudio.volume=0.3f;
		}
		else
		{
			SetStage(PlayerPrefs.GetInt("Stage",0));
		}
		
		
	}
	
	void Start () 
	{
		audioFadeOut = false;
	}
	
	void Update () 
	{
		if( audioFadeOut ) 
		{
			// Volume drops by 0.01 each frame, so a fade from 0.3 takes about 30 frames before the
			// flag clears.
			if( musicAudio.volume > 0 ) musicAudio.volume -= 0.01f;
			else audioFadeOut = false;
		}
	}
	
	public static void audioPause( bool on ){
		if(on){
		if( musicAudio )
		{
			musicAudio.Stop();
		}
		}else{
			musicAudio.volume = 0.3f;
			if( musicAudio )
		{   
			if( musicAudio.isPlaying) return;
			
			
			musicAudio.Play(); 
		}   else
	{   
			if(musicAudio.isPlaying) return;
			
			
			musicAudio.Play(); 
	}
	}
	}
	
	public void SetStage(int stage){
		// Stages 4 to 11 get the second clip and 12 or more the third; any other value, negatives
		// included, gets the first.
		if(stage>=4 && stage <=11){
			musicAudio.clip=mainBgm2;
		}else if(stage>11){
			musicAudio.clip=mainBgm3;
		}else musicAudio.clip=mainBgm;
	}
	
}
