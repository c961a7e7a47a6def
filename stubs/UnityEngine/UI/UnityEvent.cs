// Stand-in for UnityEngine.Events.UnityEvent, UnityEvent<T0>, UnityAction and UnityAction<T0> (Unity engine):
// the persistent calls that the scene data holds (an object and the name of a method without arguments, sent to it
// as SendMessage does), then the listeners added by code in the order they were added. The persistent calls are
// serialized, so a copy made by Instantiate calls the copied objects; the code's listeners are not copied.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class PersistentCall
	{
		public GameObject target;
		public string method;
	}

	[Serializable]
	public class UnityEvent
	{
		[SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
		[NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke()
		{
			foreach (var call in m_PersistentCalls) call.target.SendMessage(call.method);
			foreach (var call in listeners.ToArray()) call();
		}
	}

	public class UnityEvent<T0>
	{
		[NonSerialized] readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void Invoke(T0 arg0)
		{
			foreach (var call in listeners.ToArray()) call(arg0);
		}
	}
}
