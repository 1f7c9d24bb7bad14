using UnityEngine;

public class PushNotificationsManager : MonoBehaviour {

}
