/*
 * Empty cell that stacks the actors attached to it. Attaching pushes the actor, binds it to this
 * cell and shows the cell. Detaching pops the top actor and rebinds the cell to the actor now on
 * top, if there is one.
 */
using UnityEngine;
using UnityEngine.UI;

public class TCCellEmpty : TCCell
{
     
    protected override void Initialze()
    {
        m_Type = CellType.Empty;
        base.Initialze();
    }

    public override void UpdateUI()
    {
        base.UpdateUI();
    }

    public override void AttachActor( TCActor actor )
    {
        // A null actor is ignored and leaves the stack unchanged.
        if (actor == null)
        {
            return;
        }
        
        m_Actor = actor;
        m_ActorStack.Push(m_Actor);
        actor.cell = this;
        gameObject.SetActive(true);
    }

    public override void DetachActor()
    {
        if (m_Actor != null)
        {
            m_Actor.cell = null;
            m_Actor = null;

            m_ActorStack.Pop();
            if (m_ActorStack.Count > 0)
            {
                m_Actor = m_ActorStack.Peek();
                m_Actor.cell = this;
            }
        }
    }
}
