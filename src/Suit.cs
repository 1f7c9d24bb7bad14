using UnityEngine;

/// <summary>
/// Sprite set that FishUI.WearSuit copies onto the fish.
/// </summary>
public class Suit : MonoBehaviour {

    public Sprite body;
    public Sprite tail;
    public Sprite eyesClosed;
    public Sprite eyesDead;
}
