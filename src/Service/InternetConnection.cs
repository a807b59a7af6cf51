/*
 * Probes Config.InternetCheckLinks one at a time and calls back on the first link that answers
 * without error. If every link fails, or the list is empty, the callback is never invoked and only
 * log lines are written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Velterel.Constants;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using UnityEngine;

namespace Velterel.Service
{
	public class InternetConnection : IInternetConnection
	{
		public InternetConnection()
		{
		}

		[Inject(ContextKeys.CONTEXT_VIEW)]
		public GameObject ContextView { get; set; }

		void IInternetConnection.CheckInternetConnection (Action onConnectionFound)
		{
			// The service is not a MonoBehaviour, so the coroutine runs on the ContextView
			// component of the injected context object.
			ContextView.GetComponent<ContextView>().StartCoroutine(CheckConnectionStatus(onConnectionFound));
		}

		IEnumerator CheckConnectionStatus (Action onConnectionFound)
		{
			int i = 0;

			while (i < Config.InternetCheckLinks.Length)
			{
				string link = Config.InternetCheckLinks[i];
				WWW www = new WWW(link);
				// Yielding the WWW object suspends the coroutine until that request completes, so
				// links are tried strictly in order.
				yield return www;

				if (www.error != null)
				{
					Debug.Log ("Unable to connect to " + link);
					if (i == Config.InternetCheckLinks.Length - 1)
					{
						Debug.Log ("NO INTERNET CONNECTION");
					}
				}
				else
				{
					onConnectionFound();
					break;
				}

				i++;
			}
		}
	}
}
