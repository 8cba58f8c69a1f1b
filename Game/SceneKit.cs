using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers the scene builders use to create objects as Unity's scene files would hold them.
/// </summary>
public static class SceneKit
{
	private static Transform prefabs;

	public static GameObject Obj(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
		}
		return go;
	}

	public static T Add<T>(string name, Transform parent = null) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	public static UILabel Label(string name, Transform parent, string text = "")
	{
		UILabel label = Add<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	public static UISprite Sprite(string name, Transform parent, string spriteName = "")
	{
		UISprite sprite = Add<UISprite>(name, parent);
		sprite.spriteName = spriteName;
		return sprite;
	}

	public static UIButton Button(string name, Transform parent, MonoBehaviour target = null, string method = null)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<BoxCollider>();
		go.AddComponent<UISprite>();
		UIButton button = go.AddComponent<UIButton>();
		if (target != null && method != null)
			button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	public static UISlider Slider(string name, Transform parent, MonoBehaviour target = null, string method = null)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<BoxCollider>();
		UISlider slider = go.AddComponent<UISlider>();
		slider.foregroundWidget = Sprite("Foreground", go.transform);
		if (target != null && method != null)
			slider.onChange.Add(new EventDelegate(target, method));
		return slider;
	}

	public static Transform Prefabs()
	{
		if (prefabs == null)
		{
			prefabs = Obj("Prefabs").transform;
			prefabs.gameObject.SetActive(false);
		}
		return prefabs;
	}

	public static AudioClip Clip(string name, float length = 1f)
	{
		return new AudioClip(name, length);
	}
}
