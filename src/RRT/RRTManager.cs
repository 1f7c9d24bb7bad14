using UnityEngine;
using Parse;
using System;
using System.Collections;
using System.Threading.Tasks;
using System.Security.Cryptography;

namespace RRT
{
	public class RRTManager : MonoBehaviour
	{
		/// <summary>
		/// Runs only a check of the Parse setup on the same object; an empty application ID or key
		/// is logged but does not stop the component.
		/// </summary>
		private void Awake()
		{
			if (GetComponent<Parse.ParseInitializeBehaviour>() == null)
			{
				Debug.LogError("Parse Initializator Missing");
				return;
			}

			var _parseInitBehaviour = GetComponent<Parse.ParseInitializeBehaviour>();

			if (_parseInitBehaviour.applicationID == string.Empty)
			{
				Debug.LogError("Application ID is missing, RRT will not work");
			}

			if (_parseInitBehaviour.dotnetKey == string.Empty)
			{
				Debug.LogError("Dotnet Jey is missing, RRT will not work!");
			}

		}

		private void Start()
		{
			// GetInt returns 0 for a missing key, so the first launch stores 1.
			PlayerPrefs.SetInt("rrtLaunches", PlayerPrefs.GetInt("rrtLaunches") + 1);
			// The name is saved only once a signup has succeeded, so a launch signs up until one has.
			if (PlayerPrefs.HasKey("rrtUsername")) return;
			StartCoroutine(SignUpUser());
		}

		private IEnumerator SignUpUser()
		{
			// The random suffix keeps names made within the same clock second apart; the password
			// is the same string.
			var _username = DateTime.UtcNow.ToString() + "_" + NextRandomInt();
			var _user = new ParseUser()
			{
				Username = _username,
				Password = _username

			};

			_user["signUpDate"] = DateTime.UtcNow;
			_user["os"] = SystemInfo.operatingSystem;
			_user["language"] = Application.systemLanguage.ToString();

			// The coroutine polls the task once per frame, because it cannot await it.
			Task _signUpTask = _user.SignUpAsync();
			while (!_signUpTask.IsCompleted) yield return null;

			// On failure nothing is saved, so the next launch signs up again.
			if (_signUpTask.IsFaulted || _signUpTask.IsCanceled)
			{
				Debug.LogError("RRT signup failed: " + _signUpTask.Exception);
				yield break;
			}
			PlayerPrefs.SetString("rrtUsername", _username);

		}

		private static int NextRandomInt()
		{
			var _bytes = new byte[4];
			var _rng = new RNGCryptoServiceProvider();
			_rng.GetBytes(_bytes);
			// Any int can result, including negatives.
			return BitConverter.ToInt32(_bytes, 0);
		}
	}
}
