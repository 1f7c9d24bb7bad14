/*
 * Exposes one pop sound, assigned in the inspector, through a static Play call, so callers need no
 * reference to this component; Start must have run on an instance before Play is called.
 */
using UnityEngine;

public class AudioFXPop : MonoBehaviour {

    public AudioSource pop;
    private static AudioSource _pop;

    private void Start()
    {
        _pop = pop;
    }

    public static void Play()
    {
        _pop.Play();
    }
	
}
