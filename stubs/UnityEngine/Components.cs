// Stand-in for the Unity engine: Animator, AudioSource and the UI components, with no rendering or sound.
// Not part of Unity's API: Animator.AddEvent, which gives a trigger the timed events its clip would hold.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public List<(string trigger, float delay, string method, bool arg)> events = new List<(string, float, string, bool)>();
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public void AddEvent(string trigger, float delay, string method, bool arg) => events.Add((trigger, delay, method, arg));
		public void SetBool(string name, bool value) => values[name] = value;
		public void SetFloat(string name, float value) => values[name] = value;
		public void SetTrigger(string name)
		{
			foreach (var e in events)
				if (e.trigger == name) Engine.StartRoutine(this, Event(e.delay, e.method, e.arg), null);
		}

		IEnumerator Event(float delay, string method, bool arg)
		{
			yield return new WaitForSeconds(delay);
			Engine.Send(gameObject, method, arg);
		}
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
	}

	public class Image : Behaviour
	{
		public float fillAmount = 1f;
		public Sprite sprite;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
	}
}
