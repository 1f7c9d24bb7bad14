/*
 * Dresses the fish to match the saved best loot index whenever the game enters the waiting or menu
 * state. DressUp picks one of four Suit sprite sets and switches the shades and crown on or off,
 * and WearSuit copies a Suit's four sprites onto the matching renderers.
 */
using UnityEngine;

public class FishUI : MonoBehaviour {

    public SpriteRenderer body;
    public SpriteRenderer tail;
    public SpriteRenderer eyesDead;
    public SpriteRenderer eyesClosed;
    public GameObject shades;
    public GameObject crown;
    public Suit standardSuit;
    public Suit clownSuit;
    public Suit ironSuit;
    public Suit batSuit;


    private void OnEnable()
    {
        GameManager.OnGameStateChange += OnGameStateChange;
    }

    private void OnDisable()
    {
        GameManager.OnGameStateChange -= OnGameStateChange;
    }

    private void OnGameStateChange(GameState newState)
    {
        if (newState == GameState.waitingForStart || newState == GameState.inMenu)
        {
            DressUp(PlayerPrefs.GetInt(Const.bestCollectableIndex, -1));
        } 
    }

	/// <summary>
	/// Shades and crown are switched off first, so each call starts bare. Up to 2 gives the
	/// standard suit, with shades at 2 (the -1 default for no loot also lands here); 3 to 6 gives
	/// the clown suit, 7 iron, 8 bat, and 9 and above bat with the crown. For example, index 5
	/// gives the clown suit with no extras.
	/// </summary>
	public void DressUp (int index) 
    {
        shades.SetActive(false);
        crown.SetActive(false);


	    if (index <= 2)
	    {
	        WearSuit(standardSuit);

            if (index == 2)
            {
                shades.SetActive(true);
            }

	    } else if ((index >= 3) && (index <= 6))
	    {
	        WearSuit(clownSuit);
	    } else if (index == 7)
	    {
	        WearSuit(ironSuit);
	    } else if (index == 8)
	    {
	        WearSuit(batSuit);
	    } else if (index >= 9)
	    {
	        WearSuit(batSuit);
            crown.SetActive(true);

	    } 
	    
	}

    public void WearSuit(Suit suit)
    {
        
        body.sprite = suit.body;
        tail.sprite = suit.tail;
        eyesDead.sprite = suit.eyesDead;
        eyesClosed.sprite = suit.eyesClosed;
    }
}
