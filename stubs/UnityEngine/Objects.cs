// Stand-in for the Unity engine: objects, components, transforms, the life cycle and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public enum SendMessageOptions { DontRequireReceiver }

	public class Object
	{
		public string name { get; set; }
		internal bool isDestroyed;

		// Unity treats a destroyed object as false.
		public static implicit operator bool(Object theObject) { return theObject is not null && !theObject.isDestroyed; }

		// A deep copy of a GameObject and its children, placed under the parent; it awakes at once when the parent is active.
		public static GameObject Instantiate(GameObject original, Transform parent)
		{
			var theCopy = Copy(original, parent);
			if (theCopy.activeInHierarchy)
			{
				Engine.Awake(theCopy);
			}
			return theCopy;
		}

		private static GameObject Copy(GameObject theSource, Transform theParent)
		{
			// The copy keeps the source's name. Unity appends "(Clone)".
			var theCopy = new GameObject(theSource.name, false);
			theCopy.tag = theSource.tag;
			theCopy.transform.parent = theParent;
			theCopy.transform.localPosition = theSource.transform.localPosition;
			theCopy.transform.localEulerAngles = theSource.transform.localEulerAngles;
			foreach (var theComponent in theSource.itsComponents.Skip(1))
			{
				Component theNew;
				if (theComponent is MonoBehaviour)
				{
					// As Unity's serializer: a fresh instance, then only public and [SerializeField] fields.
					theNew = (Component)Activator.CreateInstance(theComponent.GetType());
					for (var theType = theComponent.GetType(); theType != typeof(MonoBehaviour); theType = theType.BaseType)
					{
						foreach (var theField in theType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							if (theField.IsPublic || theField.IsDefined(typeof(SerializeField)))
							{
								// Object references are copied as they are, so a reference to an
								// object inside the copied tree still points to the source. Unity
								// redirects such references to the copy.
								theField.SetValue(theNew, theField.GetValue(theComponent));
							}
						}
					}
					((Behaviour)theNew).enabled = ((Behaviour)theComponent).enabled;
				}
				else
				{
					theNew = (Component)theComponent.MemberwiseClone();
				}
				theCopy.Attach(theNew);
			}
			foreach (var theChild in theSource.transform.itsChildren)
			{
				Copy(theChild.gameObject, theCopy.transform);
			}
			theCopy.activeSelf = theSource.activeSelf;
			return theCopy;
		}

		// Removes a component, or an object with its children, at once.
		public static void Destroy(Object obj)
		{
			// Unity delays destruction until the end of the frame; here the object is gone before
			// the next line runs.
			if (obj is GameObject theObject)
			{
				theObject.transform.parent = null;
				Engine.Destroy(theObject);
			}
			else if (obj is Component theComponent)
			{
				Engine.OnDestroy(theComponent);
				theComponent.isDestroyed = true;
				theComponent.gameObject.itsComponents.Remove(theComponent);
				Engine.itsComponents.Remove(theComponent);
				Engine.itsCoroutines.RemoveAll(c => c.itsOwner == theComponent);
			}
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> itsComponents = new List<Component>();
		public string tag = "Untagged";
		public Transform transform { get; }
		public bool activeSelf { get; internal set; }
		public bool activeInHierarchy { get { return activeSelf && !isDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public GameObject(string theName) : this(theName, true) { }

		internal GameObject(string theName, bool theActive)
		{
			name = theName;
			activeSelf = theActive;
			transform = new Transform();
			Attach(transform);
		}

		internal void Attach(Component theComponent)
		{
			theComponent.gameObject = this;
			itsComponents.Add(theComponent);
			Engine.itsComponents.Add(theComponent);
		}

		// Awake runs at once when the object is active in the hierarchy.
		public T AddComponent<T>() where T : Component, new()
		{
			var theComponent = new T();
			Attach(theComponent);
			if (activeInHierarchy)
			{
				Engine.Awake(theComponent);
			}
			return theComponent;
		}

		public T GetComponent<T>()
		{
			return itsComponents.OfType<T>().FirstOrDefault();
		}

		public void SetActive(bool value)
		{
			bool wasActive = activeInHierarchy;
			activeSelf = value;
			if (!wasActive && activeInHierarchy)
			{
				Engine.Awake(this);
			}
			else if (wasActive && !activeInHierarchy)
			{
				Engine.itsCoroutines.RemoveAll(c => !c.itsOwner.gameObject.activeInHierarchy);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var theList = new List<T>();
			void Collect(Transform theNode)
			{
				if (includeInactive || theNode.gameObject.activeInHierarchy)
				{
					theList.AddRange(theNode.gameObject.itsComponents.OfType<T>());
					foreach (var theChild in theNode.itsChildren) { Collect(theChild); }
				}
			}
			Collect(transform);
			return theList.ToArray();
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Send(methodName, new object[0]);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Send(methodName, new[] { value });
		}

		private void Send(string theName, object[] theArgs)
		{
			foreach (var theTarget in gameObject.itsComponents.OfType<MonoBehaviour>().ToArray())
			{
				var theMethod = theTarget.GetType().GetMethod(theName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (theMethod != null && theMethod.GetParameters().Length == theArgs.Length)
				{
					Engine.Call(() => theMethod.Invoke(theTarget, theArgs));
				}
			}
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool isAwake;
		internal bool isStarted;

		public Coroutine StartCoroutine(string methodName)
		{
			var theMethod = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return Engine.Start(this, (IEnumerator)theMethod.Invoke(this, null));
		}

		public static void print(object message)
		{
			Console.WriteLine(message);
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour itsOwner;
		internal IEnumerator itsRoutine;
		internal int itsFrame;
		internal float itsResumeTime;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float itsSeconds;
		public WaitForSeconds(float seconds) { itsSeconds = seconds; }
	}

	public sealed class Transform : Component
	{
		internal readonly List<Transform> itsChildren = new List<Transform>();
		private Transform itsParent;
		public Vector3 localPosition { get; set; }
		public Vector3 localEulerAngles { get; set; }

		public Transform parent
		{
			get { return itsParent; }
			set
			{
				bool wasActive = gameObject.activeInHierarchy;
				itsParent?.itsChildren.Remove(this);
				// Only localPosition is kept, so the world position changes with the new parent.
				// Unity's parent setter keeps the world position.
				itsParent = value;
				itsParent?.itsChildren.Add(this);
				if (!wasActive && gameObject.activeInHierarchy)
				{
					Engine.Awake(gameObject);
				}
			}
		}

		// World rotation about z in degrees; the only rotation the game uses.
		private float worldAngle { get { return localEulerAngles.z + (itsParent == null ? 0.0f : itsParent.worldAngle); } }

		public Vector3 position { get { return itsParent == null ? localPosition : itsParent.TransformPoint(localPosition); } }

		internal Vector3 TransformPoint(Vector3 theLocal)
		{
			float theAngle = worldAngle * Mathf.Deg2Rad;
			float theCos = (float)Math.Cos(theAngle), theSin = (float)Math.Sin(theAngle);
			var theOrigin = position;
			return new Vector3(theOrigin.x + theLocal.x * theCos - theLocal.y * theSin, theOrigin.y + theLocal.x * theSin + theLocal.y * theCos, theOrigin.z + theLocal.z);
		}

		internal Vector2 InverseTransformPoint(Vector2 theWorld)
		{
			float theAngle = -worldAngle * Mathf.Deg2Rad;
			float theCos = (float)Math.Cos(theAngle), theSin = (float)Math.Sin(theAngle);
			var theOrigin = position;
			float theX = theWorld.x - theOrigin.x, theY = theWorld.y - theOrigin.y;
			return new Vector2(theX * theCos - theY * theSin, theX * theSin + theY * theCos);
		}

		// A child by name, or a path "a/b"; inactive children are found too.
		public Transform Find(string n)
		{
			Transform theNode = this;
			foreach (var thePart in n.Split('/'))
			{
				theNode = theNode?.itsChildren.FirstOrDefault(c => c.gameObject.name == thePart);
			}
			return theNode;
		}
	}

	// The frame loop that the host runs: Start, Update, then the coroutines, each frame 1/60 s.
	public static class Engine
	{
		internal static readonly List<Component> itsComponents = new List<Component>();
		internal static readonly List<Coroutine> itsCoroutines = new List<Coroutine>();
		private static readonly Dictionary<(Type, string), MethodInfo> itsMethods = new Dictionary<(Type, string), MethodInfo>();

		public static void RunFrame()
		{
			Time.frameCount++;
			foreach (var theScript in Live())
			{
				if (!theScript.isStarted && Live(theScript))
				{
					theScript.isStarted = true;
					if (Invoke(theScript, "Start") is IEnumerator theRoutine)
					{
						Start(theScript, theRoutine);
					}
				}
			}
			// Only Awake, Start, Update, OnDestroy and coroutines run here. Unity also calls
			// OnEnable, OnDisable and LateUpdate, which this loop never does.
			foreach (var theScript in Live())
			{
				if (theScript.isStarted && Live(theScript))
				{
					Invoke(theScript, "Update");
				}
			}
			foreach (var theRoutine in itsCoroutines.ToArray())
			{
				if (theRoutine.itsFrame < Time.frameCount && theRoutine.itsResumeTime <= Time.time && itsCoroutines.Contains(theRoutine))
				{
					Step(theRoutine);
				}
			}
			Input.EndFrame();
		}

		private static MonoBehaviour[] Live() { return itsComponents.OfType<MonoBehaviour>().ToArray(); }

		private static bool Live(MonoBehaviour theScript)
		{
			return theScript.isAwake && !theScript.isDestroyed && theScript.enabled && theScript.gameObject.activeInHierarchy;
		}

		internal static void Awake(GameObject theObject)
		{
			foreach (var theComponent in theObject.itsComponents.ToArray())
			{
				Awake(theComponent);
			}
			foreach (var theChild in theObject.transform.itsChildren.ToArray())
			{
				if (theChild.gameObject.activeInHierarchy)
				{
					Awake(theChild.gameObject);
				}
			}
		}

		internal static void Awake(Component theComponent)
		{
			if (theComponent is MonoBehaviour theScript && !theScript.isAwake && !theScript.isDestroyed)
			{
				theScript.isAwake = true;
				Invoke(theScript, "Awake");
			}
		}

		internal static void Destroy(GameObject theObject)
		{
			theObject.isDestroyed = true;
			foreach (var theComponent in theObject.itsComponents)
			{
				OnDestroy(theComponent);
				theComponent.isDestroyed = true;
				itsComponents.Remove(theComponent);
			}
			foreach (var theChild in theObject.transform.itsChildren)
			{
				Destroy(theChild.gameObject);
			}
			itsCoroutines.RemoveAll(c => c.itsOwner.isDestroyed);
		}

		// OnDestroy runs only for a script that has awoken.
		internal static void OnDestroy(Component theComponent)
		{
			if (theComponent is MonoBehaviour theScript && theScript.isAwake && !theScript.isDestroyed)
			{
				Invoke(theScript, "OnDestroy");
			}
		}

		internal static Coroutine Start(MonoBehaviour theOwner, IEnumerator theRoutine)
		{
			var theCoroutine = new Coroutine { itsOwner = theOwner, itsRoutine = theRoutine };
			itsCoroutines.Add(theCoroutine);
			Step(theCoroutine);
			return theCoroutine;
		}

		private static void Step(Coroutine theCoroutine)
		{
			theCoroutine.itsFrame = Time.frameCount;
			bool isRunning = false;
			Call(() => isRunning = theCoroutine.itsRoutine.MoveNext());
			// Any other yielded value, a nested Coroutine included, resumes on the next frame as
			// null does. Unity would wait for a nested coroutine to finish.
			if (!isRunning)
			{
				itsCoroutines.Remove(theCoroutine);
			}
			else if (theCoroutine.itsRoutine.Current is WaitForSeconds theWait)
			{
				theCoroutine.itsResumeTime = Time.time + theWait.itsSeconds;
			}
		}

		private static object Invoke(MonoBehaviour theScript, string theName)
		{
			var theKey = (theScript.GetType(), theName);
			if (!itsMethods.TryGetValue(theKey, out var theMethod))
			{
				theMethod = theScript.GetType().GetMethod(theName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
				itsMethods[theKey] = theMethod;
			}
			object theResult = null;
			if (theMethod != null)
			{
				Call(() => theResult = theMethod.Invoke(theScript, null));
			}
			return theResult;
		}

		// As in Unity, a script's exception is printed and ends only that call.
		internal static void Call(Action theAction)
		{
			try
			{
				theAction();
			}
			catch (Exception theError)
			{
				Console.Error.WriteLine((theError as TargetInvocationException)?.InnerException ?? theError);
			}
		}
	}
}
