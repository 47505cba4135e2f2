using System;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace GameBasic
{
	/// <summary>
	/// 摄像机控制, on the main camera: follows trace.target, keeps the view inside area, scrolls
	/// the view size and shakes.
	/// </summary>
	public class CamControl : MonoBehaviour
	{
		public Trace trace = new Trace();
		/// <summary>
		/// The world rectangle the view stays inside; a zero size means no bound. An area smaller
		/// than the view centres the view on it.
		/// </summary>
		public Rect area;
		public bool viewportLock;
		public Shake shake = new Shake();
		public Camera mainCamera;
		public BloomOptimized mainCamBloom;

		bool traceTargetLocked;
		Transform savedTraceTarget;

		bool scrolling;
		float scrollFrom;
		float scrollTo;
		float scrollTime;
		float scrollDuration;

		void Awake()
		{
			if (mainCamera == null)
				mainCamera = GetComponent<Camera>();
			if (mainCamBloom == null)
				mainCamBloom = GetComponent<BloomOptimized>();
			if (trace.subject == null)
				trace.subject = transform;
		}

		void LateUpdate()
		{
			UpdateScroll();
			// Unscaled, so the camera still moves while the game is paused (the pan to the gate).
			trace.Update(Time.unscaledDeltaTime);
			KeepInArea();
			shake.Update();
		}

		void KeepInArea()
		{
			if (area.width <= 0f || area.height <= 0f || mainCamera == null)
				return;

			float h = mainCamera.orthographicSize;
			float w = h * mainCamera.aspect;
			Vector3 p = transform.position;
			p.x = area.width > 2f * w ? Mathf.Clamp(p.x, area.xMin + w, area.xMax - w) : area.x + area.width * 0.5f;
			p.y = area.height > 2f * h ? Mathf.Clamp(p.y, area.yMin + h, area.yMax - h) : area.y + area.height * 0.5f;
			transform.position = p;
		}

		/// <summary>
		/// Changes the orthographic size to size over time seconds.
		/// </summary>
		public void ScrollView(float size, float time)
		{
			scrollFrom = mainCamera.orthographicSize;
			scrollTo = size;
			scrollDuration = time;
			scrollTime = 0f;
			scrolling = true;
		}

		void UpdateScroll()
		{
			if (!scrolling)
				return;

			scrollTime += Time.deltaTime;
			mainCamera.orthographicSize = Mathf.Lerp(scrollFrom, scrollTo, scrollDuration > 0f ? scrollTime / scrollDuration : 1f);
			if (scrollTime >= scrollDuration)
				scrolling = false;
		}

		public void Shake()
		{
			shake.Start(transform);
		}

		public void Shake(Shake.Properties properties)
		{
			shake.Start(transform, properties);
		}

		/// <summary>
		/// While locked, SetTraceTarget and RestoreTraceTarget change nothing; trace.target itself
		/// stays writable for the owner of the lock.
		/// </summary>
		public void LockTraceTarget(bool locked)
		{
			traceTargetLocked = locked;
		}

		public bool IsTraceTargetLocked()
		{
			return traceTargetLocked;
		}

		public void SaveTraceTarget()
		{
			savedTraceTarget = trace.target;
		}

		public void SetTraceTarget(Transform target)
		{
			if (!traceTargetLocked)
				trace.target = target;
		}

		public void RestoreTraceTarget()
		{
			if (!traceTargetLocked)
				trace.target = savedTraceTarget;
		}
	}
}
