/*
 * Plays one-shot clips from clips, picked by index or by name, on the AudioSource of root. Awake
 * sets root to this object when it is unset and adds an AudioSource to root when it has none.
 * Every play method ends in the AudioClip overload, which falls back to that source when no source
 * is passed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 物体的音效：按序号或名字播放clips中的音效，在root的AudioSource上播放
/// </summary>
public class GameObjectAudio : MonoBehaviour
{
	/// <summary>
	/// 带AudioSource的物体，没有设置时是自己
	/// </summary>
	public GameObject root;
	public List<AudioClip> clips = new List<AudioClip>();

	void Awake()
	{
		if (root == null)
		{
			root = gameObject;
		}
		if (root.GetComponent<AudioSource>() == null)
		{
			root.AddComponent<AudioSource>();
		}
	}

	/// <summary>
	/// 序号超出范围时不播放
	/// </summary>
	/// <param name="source">在这个AudioSource上播放，null时用root的</param>
	public void PlayOneShot(int clipIndex, AudioSource source = null)
	{
		if (clips.IsLegalIndex(clipIndex))
		{
			PlayOneShot(clips[clipIndex], source);
		}
	}

	/// <summary>
	/// 没有该名字的音效时不播放
	/// </summary>
	public void PlayOneShot(string clipName)
	{
		// Null entries in clips are skipped, and when several clips share the name, the first one
		// in list order plays.
		AudioClip clip = clips.Find(c => c != null && c.name == clipName);
		if (clip != null)
		{
			PlayOneShot(clip);
		}
	}

	public void PlayOneShot(AudioClip clip, AudioSource source = null)
	{
		if (source == null)
		{
			source = root.GetComponent<AudioSource>();
		}
		source.PlayOneShot(clip);
	}
}
