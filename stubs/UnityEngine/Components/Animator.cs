// Stand-in for UnityEngine.Animator (Mecanim): keeps parameters, layer weights, the state each layer was put in (CrossFade: after its transition) and IK goals; no state machine runs.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum AvatarIKGoal
	{
		LeftHand = 2,
		RightHand = 3
	}

	public struct AnimatorStateInfo
	{
		int m_Name;
		int m_Tag;
		float m_NormalizedTime;
		float m_Length;
		bool m_Loop;

		internal AnimatorStateInfo(int nameHash, float normalizedTime, float length)
		{
			m_Name = nameHash;
			// The tag is always 0 here and loop is always false, unlike Unity, which reports the
			// state's tag and whether its clip loops.
			m_Tag = 0;
			m_NormalizedTime = normalizedTime;
			m_Length = length;
			m_Loop = false;
		}

		public int nameHash { get { return m_Name; } }
		public int tagHash { get { return m_Tag; } }
		public float normalizedTime { get { return m_NormalizedTime; } }
		public float length { get { return m_Length; } }
		public bool loop { get { return m_Loop; } }

		public bool IsName(string name)
		{
			return Animator.StringToHash(name) == m_Name;
		}

		public bool IsTag(string tag)
		{
			return Animator.StringToHash(tag) == m_Tag;
		}
	}

	public class Animator : Behaviour
	{
		// a blank state lasts this long (seconds) for normalizedTime
		const float StateLength = 1f;

		class LayerState
		{
			public int nameHash;
			public float enterTime;
			public float weight;
			public bool inTransition;
			public int nextHash;
			public float transitionEnd;
		}

		// readonly: an instantiated copy starts with fresh parameters and states, as in Unity
		readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
		readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
		readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
		readonly List<LayerState> m_Layers = new List<LayerState>();
		readonly Dictionary<AvatarIKGoal, Vector3> m_IKPositions = new Dictionary<AvatarIKGoal, Vector3>();
		readonly Dictionary<AvatarIKGoal, Quaternion> m_IKRotations = new Dictionary<AvatarIKGoal, Quaternion>();
		readonly Dictionary<AvatarIKGoal, float> m_IKPositionWeights = new Dictionary<AvatarIKGoal, float>();
		RuntimeAnimatorController m_Controller = new RuntimeAnimatorController();
		float m_Speed = 1f;

		public float speed
		{
			get { return m_Speed; }
			set { m_Speed = value; }
		}

		public bool applyRootMotion { get; set; }

		// an animator starts with a blank controller, as a placeholder prefab's would have
		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set { m_Controller = value; }
		}

		public int layerCount
		{
			get
			{
				RuntimeAnimatorController c = runtimeAnimatorController;
				return c != null ? c.layerCount : 0;
			}
		}

		public static int StringToHash(string name)
		{
			if (name == null)
				return 0;
			uint crc = 0xFFFFFFFFu;
			byte[] bytes = Encoding.UTF8.GetBytes(name);
			for (int i = 0; i < bytes.Length; i++)
			{
				crc ^= bytes[i];
				for (int k = 0; k < 8; k++)
					crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			return (int)~crc;
		}

		LayerState Layer(int index)
		{
			// A negative layer always means layer 0 here, unlike Unity, where -1 plays the first
			// state with that name on any layer. A layer index beyond the list adds blank layers
			// here, where Unity reports an invalid layer index.
			if (index < 0)
				index = 0;
			while (m_Layers.Count <= index)
				m_Layers.Add(new LayerState { weight = m_Layers.Count == 0 ? 1f : 0f });
			LayerState l = m_Layers[index];
			if (l.inTransition && Time.time >= l.transitionEnd)
			{
				l.inTransition = false;
				l.nameHash = l.nextHash;
				l.enterTime = l.transitionEnd;
			}
			return l;
		}

		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		/// <summary>
		/// Any id is accepted here and an unknown one reads as the default, unlike Unity, which
		/// warns that the parameter does not exist.
		/// </summary>
		public float GetFloat(int id)
		{
			float v;
			m_Floats.TryGetValue(id, out v);
			return v;
		}
		public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
		public void SetFloat(int id, float value) { m_Floats[id] = value; }

		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
		public int GetInteger(int id)
		{
			int v;
			m_Ints.TryGetValue(id, out v);
			return v;
		}
		public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
		public void SetInteger(int id, int value) { m_Ints[id] = value; }

		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id)
		{
			bool v;
			m_Bools.TryGetValue(id, out v);
			return v;
		}
		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetBool(int id, bool value) { m_Bools[id] = value; }

		/// <summary>
		/// A trigger is a plain bool here and stays set until ResetTrigger, unlike Unity, where a
		/// transition that uses a trigger clears it.
		/// </summary>
		public void SetTrigger(string name) { SetBool(name, true); }
		public void SetTrigger(int id) { SetBool(id, true); }
		public void ResetTrigger(string name) { SetBool(name, false); }
		public void ResetTrigger(int id) { SetBool(id, false); }
		public void SetLayerWeight(int layerIndex, float weight) { Layer(layerIndex).weight = weight; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			LayerState l = Layer(layerIndex);
			// The current speed scales all the time spent in the state, so a change of speed also
			// rescales the time that has already passed. Unity instead applies speed frame by
			// frame as the animator updates.
			float t = (Time.time - l.enterTime) * speed / StateLength;
			return new AnimatorStateInfo(l.nameHash, t < 0f ? 0f : t, StateLength);
		}

		// only a CrossFade makes a transition: its target is the next state until it ends
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			LayerState l = Layer(layerIndex);
			return l.inTransition ? new AnimatorStateInfo(l.nextHash, 0f, StateLength) : new AnimatorStateInfo(0, 0f, 0f);
		}

		public bool IsInTransition(int layerIndex)
		{
			return Layer(layerIndex).inTransition;
		}

		public void Play(string stateName) { Play(StringToHash(stateName), -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, float.NegativeInfinity); }
		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
		public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
		public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			LayerState l = Layer(layer);
			l.inTransition = false;
			l.nameHash = stateNameHash;
			float nt = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
			l.enterTime = Time.time - nt * StateLength;
		}

		public void CrossFade(string stateName, float transitionDuration) { CrossFade(StringToHash(stateName), transitionDuration, -1, float.NegativeInfinity); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { CrossFade(StringToHash(stateName), transitionDuration, layer, float.NegativeInfinity); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { CrossFade(StringToHash(stateName), transitionDuration, layer, normalizedTime); }
		// the layer stays in its state for the transition (seconds: a blank state lasts one), then enters the new one
		public void CrossFade(int stateNameHash, float transitionDuration, int layer, float normalizedTime)
		{
			LayerState l = Layer(layer);
			int current = l.nameHash;
			float entered = l.enterTime;
			Play(stateNameHash, layer, normalizedTime);
			if (transitionDuration <= 0f)
				return;
			l.nextHash = stateNameHash;
			l.nameHash = current;
			l.transitionEnd = l.enterTime + transitionDuration;
			l.enterTime = entered;
			l.inTransition = true;
		}

		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition)
		{
			m_IKPositions[goal] = goalPosition;
		}

		public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation)
		{
			m_IKRotations[goal] = goalRotation;
		}

		public void SetIKPositionWeight(AvatarIKGoal goal, float value)
		{
			m_IKPositionWeights[goal] = value;
		}

		/// <summary>
		/// Does nothing here, unlike Unity, which advances the animator by deltaTime. This stub
		/// reads its state times from Time.time only.
		/// </summary>
		public void Update(float deltaTime)
		{
		}
	}
}
