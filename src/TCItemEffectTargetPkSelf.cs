/// <summary>
/// Every picked actor is accepted and the pick always counts as finished, without storing any
/// target.
/// </summary>
public class TCItemEffectTargetPkSelf : TCItemEffectTargetPk
{
  public TCItemEffectTargetPkSelf(TCItemEffect itemEffect, string param)
    : base(itemEffect, param)
  {
  }

  public override bool OnPickActor(TCActor actor)
  {
    return true;
  }

  public override bool IsPickFinish()
  {
    return true;
  }
}
