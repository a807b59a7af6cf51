/*
 * Pairs an id with a description; ToString joins them with an underscore, so id "a" and
 * description "b" give "a_b".
 */
using UnityEngine;


namespace Velterel.Service
{
	public class LocalNotificationImplementation
	{
		public LocalNotificationImplementation(string id, string description)
		{
			ID = id;
			Description = description;
		}

		public string ID { get; private set; }
		
		public string Description { get; private set; }

		public override string ToString()
		{
			return string.Format("{0}_{1}", ID, Description);
		}
	}
}
