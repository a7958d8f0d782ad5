using UnityEngine;

/// <summary>
/// 所有标记的名称
/// </summary>
public class Tags
{
    /// <summary>
    /// GameManager 游戏管理器标记
    /// </summary>
    public static string gameManager = "GameManager";
	/// <summary>
	/// These strings must match tags defined in the project's Tag Manager.
	/// </summary>
	public static string storyCamera = "StoryCamera";

    /// <summary>
    /// 主照相机
    /// </summary>
    public static string mainCamera = "MainCamera";
}
