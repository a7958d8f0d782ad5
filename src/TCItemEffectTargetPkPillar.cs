/// <summary>
/// Accepts only pillar actors as the target: OnPickActor stores a match, and IsPickFinish reports
/// done once one is stored.
/// </summary>
public class TCItemEffectTargetPkPillar : TCItemEffectTargetPk
{
  public TCItemEffectTargetPkPillar(TCItemEffect itemEffect, string param)
    : base(itemEffect, param)
  {
  }

  public override bool OnPickActor(TCActor actor)
  {
    TCPillar endTarget = actor as TCPillar;
    if (endTarget != null)
    {
      this.m_target = endTarget;
      return true;
    }
    // Clearing means a non-matching pick undoes any earlier valid pick.
    this.m_target = (TCActor) null;
    return false;
  }

  public override bool IsPickFinish()
  {
    return this.m_target != null;
  }
}
