/*
 * Resolves a dialogue script id by reflection to a public static Script_<id> method on this
 * singleton's type, and returns that method's result as text.
 */
using System;
using UnityEngine;
using System.Reflection;

public class TCActorDialogueScript : Singleton<TCActorDialogueScript>
{
	public static string GetParam(int scriptId)
	{
		Type type = Singleton<TCActorDialogueScript>.GetInstance().GetType();
		MethodInfo method = type.GetMethod("Script_" + scriptId);
		if (method == null)
		{
			Debug.LogError("找不到台词脚本：" + scriptId);
			return string.Empty;
		}
		return method.Invoke(null, null).ToString();
	}

	public static string Script_1000()
	{
		return "abc";
	}
}
