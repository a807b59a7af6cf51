/*
 * Empty MonoBehaviour that gives plain classes a component to start coroutines on.
 */
using Firebase;
using Firebase.RemoteConfig;
using UnityEngine;

namespace Velterel.Service
{
	public class CoroutineHelper : MonoBehaviour {}
}
