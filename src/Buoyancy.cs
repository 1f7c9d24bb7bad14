/*
 * Declares an empty behaviour with no fields or callbacks.
 */
using UnityEngine;

public class Buoyancy : MonoBehaviour {

}
