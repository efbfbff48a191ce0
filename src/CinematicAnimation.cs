/*
 * Parses one animation node of a cinematic XML into plain data: name, camera animation, win flag,
 * next round, next-animation list, and one list per kind of timed cue. Every cue kind is read from
 * the child nodes of its tag through the shared Read helpers. Those helpers turn a missing or
 * malformed number into 0, a missing boolean into false and an empty list into null.
 * GetNextAnimation draws a random successor on each call.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// One animation of a cinematic round as the cinematic XML describes it:
/// &lt;animation name camera win next next_round&gt; with timed cue children (place_obj,
/// hide_obj, animate_obj, link_obj, event, set_position, black_screen, effect,
/// replace_for_collect, qte, damage). Times are seconds from the start of the animation; next
/// lists the animations that may follow, one picked at random, or "[EXIT]".
/// </summary>
public class CinematicAnimation
{
	public string Name { get; private set; }
	public string CameraAnimation { get; private set; }
	public bool Win { get; private set; }
	public int NextRoundId { get; private set; }

	public List<CinematicPlaceObj> ListPlaceObj { get; private set; }
	public List<CinematicHideObj> ListHideObj { get; private set; }
	public List<CinematicAnimateObj> ListAnimateObj { get; private set; }
	public List<CinematicLinkObj> ListLinkObj { get; private set; }
	public List<CinematicEvent> ListCinematicEvent { get; private set; }
	public List<CinematicSetPosition> ListCinematicSetPosition { get; private set; }
	public List<CinematicBlackScreen> ListCinematicBlackScreen { get; private set; }
	public List<CinematicEffect> ListCinematicEffect { get; private set; }
	public List<CinematicReplaceForCollectObject> ListCinematicReplaceForCollectObject { get; private set; }
	public List<CinematicQTE> ListQTE { get; private set; }
	public List<CinematicDamage> ListDamage { get; private set; }

	/// <summary>
	/// Null when the next attribute is missing or empty; otherwise the trimmed names from the comma
	/// list.
	/// </summary>
	private string[] _nextAnimations;

	public CinematicAnimation(XMLNode iNode)
	{
		Name = iNode.GetValue("@name>0");
		CameraAnimation = iNode.GetValue("@camera>0");
		Win = ReadBool(iNode, "@win>0");
		NextRoundId = ReadInt(iNode, "@next_round>0");
		_nextAnimations = ReadList(iNode, "@next>0");

		ListPlaceObj = new List<CinematicPlaceObj>();
		foreach (XMLNode node in Children(iNode, "place_obj"))
		{
			CinematicPlaceObj item = new CinematicPlaceObj();
			item.ObjIndex = ReadInt(node, "@obj>0");
			item.TimeOffset = ReadFloat(node, "@time>0");
			// Each axis is read on its own, so a missing one becomes 0: x="1.5" with no y or z
			// gives (1.5, 0, 0).
			item.Position = ReadVector(node, "@x>0", "@y>0", "@z>0");
			item.Rotation = ReadVector(node, "@rx>0", "@ry>0", "@rz>0");
			ListPlaceObj.Add(item);
		}

		ListHideObj = new List<CinematicHideObj>();
		foreach (XMLNode node in Children(iNode, "hide_obj"))
		{
			CinematicHideObj item = new CinematicHideObj();
			item.ObjIndex = ReadInt(node, "@obj>0");
			item.TimeOffset = ReadFloat(node, "@time>0");
			ListHideObj.Add(item);
		}

		ListAnimateObj = new List<CinematicAnimateObj>();
		foreach (XMLNode node in Children(iNode, "animate_obj"))
		{
			CinematicAnimateObj item = new CinematicAnimateObj();
			item.ObjIndex = ReadInt(node, "@obj>0");
			item.TimeOffset = ReadFloat(node, "@time>0");
			// A missing enabled attribute means enabled. A present value enables only as "1" or
			// "true" in any case, so "yes" disables.
			item.Enabled = node.GetValue("@enabled>0") == null || ReadBool(node, "@enabled>0");
			item.Name = node.GetValue("@name>0");
			ListAnimateObj.Add(item);
		}

		ListLinkObj = new List<CinematicLinkObj>();
		foreach (XMLNode node in Children(iNode, "link_obj"))
		{
			CinematicLinkObj item = new CinematicLinkObj();
			item.ObjIndex = ReadInt(node, "@obj>0");
			item.TimeOffset = ReadFloat(node, "@time>0");
			item.Parent = node.GetValue("@parent>0");
			item.Path = node.GetValue("@path>0");
			// Only x and rx decide the flags, so y or z alone leaves isNeedPosition false. The
			// vectors are read either way, so only the flags tell an explicit zero from an absent
			// position.
			item.isNeedPosition = node.GetValue("@x>0") != null;
			item.Position = ReadVector(node, "@x>0", "@y>0", "@z>0");
			item.isNeedRotation = node.GetValue("@rx>0") != null;
			item.Rotation = ReadVector(node, "@rx>0", "@ry>0", "@rz>0");
			ListLinkObj.Add(item);
		}

		ListCinematicEvent = new List<CinematicEvent>();
		foreach (XMLNode node in Children(iNode, "event"))
		{
			CinematicEvent item = new CinematicEvent();
			item.Name = node.GetValue("@name>0");
			item.TimeOffset = ReadFloat(node, "@time>0");
			item.Target = node.GetValue("@target>0");
			// Every event gets its own params object, even when params is absent and Params is
			// null.
			item.Param = new CinematicCallbackParams();
			item.Param.Params = ReadList(node, "@params>0");
			item.DialogId = node.GetValue("@dialog>0");
			ListCinematicEvent.Add(item);
		}

		ListCinematicSetPosition = new List<CinematicSetPosition>();
		foreach (XMLNode node in Children(iNode, "set_position"))
		{
			CinematicSetPosition item = new CinematicSetPosition();
			item.Target = node.GetValue("@target>0");
			item.LocalFor = node.GetValue("@local_for>0");
			item.TimeOffset = ReadFloat(node, "@time>0");
			item.Position = ReadVector(node, "@x>0", "@y>0", "@z>0");
			ListCinematicSetPosition.Add(item);
		}

		ListCinematicBlackScreen = new List<CinematicBlackScreen>();
		foreach (XMLNode node in Children(iNode, "black_screen"))
		{
			CinematicBlackScreen item = new CinematicBlackScreen();
			item.TimeOffset = ReadFloat(node, "@time>0");
			item.Duration = ReadFloat(node, "@duration>0");
			ListCinematicBlackScreen.Add(item);
		}

		ListCinematicEffect = new List<CinematicEffect>();
		foreach (XMLNode node in Children(iNode, "effect"))
		{
			CinematicEffect item = new CinematicEffect();
			item.Name = node.GetValue("@name>0");
			item.TimeOffset = ReadFloat(node, "@time>0");
			item.Duration = ReadFloat(node, "@duration>0");
			item.Path = node.GetValue("@path>0");
			ListCinematicEffect.Add(item);
		}

		ListCinematicReplaceForCollectObject = new List<CinematicReplaceForCollectObject>();
		foreach (XMLNode node in Children(iNode, "replace_for_collect"))
		{
			CinematicReplaceForCollectObject item = new CinematicReplaceForCollectObject();
			item.Target = node.GetValue("@target>0");
			item.TimeOffset = ReadFloat(node, "@time>0");
			item.PrefabName = node.GetValue("@prefab>0");
			ListCinematicReplaceForCollectObject.Add(item);
		}

		ListQTE = new List<CinematicQTE>();
		foreach (XMLNode node in Children(iNode, "qte"))
		{
			CinematicQTE item = new CinematicQTE();
			item.Name = node.GetValue("@name>0");
			item.TimeOffsetStart = ReadFloat(node, "@time>0");
			item.TimeOffset = item.TimeOffsetStart;
			// Defaults to 1 only when time_scale is absent; a present value that fails to parse
			// gives 0.
			item.TimeScale = node.GetValue("@time_scale>0") == null ? 1f : ReadFloat(node, "@time_scale>0");
			item.Duration = ReadFloat(node, "@duration>0");
			item.SuccessAnimationName = ReadList(node, "@success>0");
			item.FailAnimationName = ReadList(node, "@fail>0");
			item.isSlide = ReadBool(node, "@slide>0");
			item.Targets = ReadList(node, "@targets>0");
			item.Direction = ReadFloat(node, "@direction>0");
			ListQTE.Add(item);
		}

		ListDamage = new List<CinematicDamage>();
		foreach (XMLNode node in Children(iNode, "damage"))
		{
			CinematicDamage item = new CinematicDamage();
			item.Target = node.GetValue("@target>0");
			item.Value = ReadFloat(node, "@value>0");
			item.OnDeathAnimationName = node.GetValue("@on_death>0");
			item.isAnimateDamage = ReadBool(node, "@animate>0");
			item.Offset = ReadFloat(node, "@offset>0");
			ListDamage.Add(item);
		}
	}

	/// <summary>
	/// The animation to play after this one, picked at random among those listed; null when none.
	/// </summary>
	public string GetNextAnimation()
	{
		if (_nextAnimations == null || _nextAnimations.Length == 0)
		{
			return null;
		}
		// The int overload of Random.Range excludes the upper bound, so any index from 0 to
		// Length-1 can be drawn; a single entry is always chosen.
		return _nextAnimations[Random.Range(0, _nextAnimations.Length)];
	}

	private static IEnumerable<XMLNode> Children(XMLNode iNode, string name)
	{
		// The as-casts skip a tag that is absent or not a list, and any item that is not a node,
		// instead of throwing.
		XMLNodeList list = iNode[name] as XMLNodeList;
		if (list == null)
		{
			yield break;
		}
		for (int i = 0; i < list.Count; i++)
		{
			XMLNode node = list[i] as XMLNode;
			if (node != null)
			{
				yield return node;
			}
		}
	}

	private static float ReadFloat(XMLNode node, string path)
	{
		float value;
		// Invariant culture with NumberStyles.Float, so "0.5" and "1e-2" parse on any locale; null
		// or unreadable text yields 0.
		if (!float.TryParse(node.GetValue(path), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
		{
			value = 0;
		}
		return value;
	}

	private static int ReadInt(XMLNode node, string path)
	{
		int value;
		if (!int.TryParse(node.GetValue(path), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
		{
			value = 0;
		}
		return value;
	}

	private static bool ReadBool(XMLNode node, string path)
	{
		string value = node.GetValue(path);
		// Only "1" or a case-insensitive "true" count as true; "0", "yes" and a missing value are
		// all false.
		return value == "1" || string.Equals(value, "true", System.StringComparison.OrdinalIgnoreCase);
	}

	private static Vector3 ReadVector(XMLNode node, string x, string y, string z)
	{
		return new Vector3(ReadFloat(node, x), ReadFloat(node, y), ReadFloat(node, z));
	}

	/// <summary>
	/// A comma separated list; null when the attribute is missing or empty.
	/// </summary>
	private static string[] ReadList(XMLNode node, string path)
	{
		string value = node.GetValue(path);
		if (string.IsNullOrEmpty(value))
		{
			return null;
		}
		// Items are trimmed but empty ones are kept, so "a, ,b" gives "a", "" and "b".
		string[] items = value.Split(',');
		for (int i = 0; i < items.Length; i++)
		{
			items[i] = items[i].Trim();
		}
		return items;
	}
}
