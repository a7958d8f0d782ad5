/*
 * Script step whose whole parameter is a room id; int.Parse throws on anything else. It enters
 * that room of the current level, passing true, and always reports success.
 */
using UnityEngine;

namespace Game.Script
{
	public class TCScriptEnterRoom : TCScript
	{
        public new const string name = "EnterRoom";

		protected int	m_RoomId;

		public TCScriptEnterRoom()
		{
			m_Name = TCScriptEnterRoom.name;
		}

		protected override bool _ParseParams(string param)
		{
			m_RoomId = int.Parse(param);
			return true;
		}

		protected override bool _onExcute(TCActor actor)
		{
            TCChapterManager.Instance.curChapter.curLevel.EnterRoom(m_RoomId, true);
            return true;
		}
	}
}
