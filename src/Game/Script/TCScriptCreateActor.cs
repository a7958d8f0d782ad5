/*
 * Script step that places a newly created actor into a cell of the current level. The parameter
 * has three '|'-separated fields: cell id, the name of a TCCell.CellType member, and actor id.
 */
using UnityEngine;

namespace Game.Script
{
    public class TCScriptCreateActor : TCScript
    {
        public new const string name = "CreateActor";//没有创建des用来显示到编辑器中

        protected int m_ActorId;
        protected int m_CellId;
        protected string m_ActorType;

        public TCScriptCreateActor()
        {
            m_Name = TCScriptCreateActor.name;
        }

        #region 解析函数
        /// <summary>
        /// Reads the third field as the actor id, matching the order in _ParseParams; int.Parse
        /// throws when the field is absent or not a number.
        /// </summary>
        public static int ParseActorId(string param)
        {
            string[] tmp = param.Split('|');
            return int.Parse(tmp[2]);
        }

        /// <summary>
        /// Reads the first field as the cell id.
        /// </summary>
        public static int ParseCellId(string param)
        {
            string[] tmp = param.Split('|');
            return int.Parse(tmp[0]);
        }

        #endregion

        protected override bool _ParseParams(string param)
        {
            string[] tmp = param.Split('|');
            m_CellId = int.Parse(tmp[0]);
            m_ActorType = tmp[1];
            m_ActorId = int.Parse(tmp[2]);
            return true;
        }

        protected override bool _onExcute(TCActor actor)
        {
            // Enum.Parse throws for a name that is not a CellType member (matching is
            // case-sensitive), so a bad type field surfaces as an exception rather than a false
            // result.
            TCCell.CellType cellType = (TCCell.CellType)System.Enum.Parse(typeof(TCCell.CellType),m_ActorType);

            TCCell cell = TCChapterManager.Instance.curChapter.curLevel.GetCell(m_CellId,false);
            if (cell != null)
            {
                TCActor newActor = TCActorManager.Instance.CreateActor(m_ActorId, cellType);
                if (newActor != null)
                {
                    // The cell returned by ChangeType is used from here on, so detach and attach
                    // act on it and not on the reference looked up above.
                    cell = cell.ChangeType(cellType);
                    cell.DetachActor();
                    cell.AttachActor(newActor);
                    newActor.Initialize(true,true);
                    return true;
                }
            }
            // Reached when the cell id is not found in the current level or the actor manager
            // returns no actor.
            return false;
        }
    }
}
