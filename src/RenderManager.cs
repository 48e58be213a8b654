/*
 * Sets a frame-rate limit on Awake: a fixed target with VSync off, VSync with the target reset, or
 * neither.
 */
using UnityEngine;

public class RenderManager : MonoBehaviour
{
	public enum RenderLimitType
	{
		TargetFrameRate,
		VSyncCount,
		None
	}

	public RenderLimitType limitType;

	[Range(0, 1000)]
	public int targetFrameRate = 60;

	[Range(0, 4)]
	public int vSyncCount = 1;

	void Awake()
	{
		switch(limitType)
		{
			case RenderLimitType.TargetFrameRate:
				Application.targetFrameRate = targetFrameRate;
				// VSync is turned off because Unity ignores targetFrameRate while VSync is on.
				QualitySettings.vSyncCount = 0;
			break;
			case RenderLimitType.VSyncCount:
				// -1 returns to the platform's default frame rate.
				Application.targetFrameRate = -1;
				QualitySettings.vSyncCount = vSyncCount;
			break;
			case RenderLimitType.None:
				QualitySettings.vSyncCount = 0;
				Application.targetFrameRate = -1;
				Debug.Log("MAXIMUM POWEEEERRRRRR");
			break;
			default: break;
		}
	}
}
