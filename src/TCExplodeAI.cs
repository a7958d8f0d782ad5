/*
 * A monster that explodes either on the player or on a target monster looked up by config id
 * 103046. While alive, each combat Round it stores a damage fraction in m_DamageValue. When it
 * dies with the target still alive and holding a cell, an animation flies from its own cell to the
 * target, and the finish callback hurts the target by that fraction of its hpMax.
 * PlayerTriggerExplode clears the target before dying, so that path never reaches the target.
 */
using UnityEngine;

public class TCExplodeAI : TCMonsterAI, TCCombat.ICombatAction
{
    private Sprite m_Sprite1;
    private Sprite m_Sprite2;
    private int m_Round;
    protected TCMonster m_TargetMonster;
    protected TCCell m_SelfCell;
    protected float m_DamageValue;

    public TCExplodeAI(TCMonster monster, string param)
        : base(monster, param)
    {
    }

    public override void Initialize()
    {
        this.m_Sprite1 = Singleton<TCIconManager>.Instance.CreateActorIconSprite(10337);
        this.m_Sprite2 = Singleton<TCIconManager>.Instance.CreateActorIconSprite(10338);
        this.m_Round = 0;
        this.m_TargetMonster = Singleton<TCActorManager>.Instance.GetActorByConfigId(103046) as TCMonster;
        this.m_SelfCell = this.monster.cell;
        // Registering here is what lets m_DamageValue update every Round.
        this.monster.combat.RegisterActionListener(TCCombat.CombatAction.Round, this);
    }

    public override void OnMonsterDie()
    {
        // m_DamageValue is passed as the callback parameter and read back as a float when the
        // animation finishes.
        if (this.m_TargetMonster != null && this.m_TargetMonster.alive && this.m_TargetMonster.cell != null)
            TCMonsterEatOther.Create(this.m_SelfCell, this.m_TargetMonster.cell, TCMonsterEatOther.ScaleModel.MaxToMin, 0.03f, new TCMonsterEatOther.OnFinishDelagate(this.MonsterTriggerExplodeEffect), this.m_DamageValue);
        // Unregistering stops further Round updates after death.
        this.monster.combat.UnregisterActionListener(this);
    }

    public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
    {
        if (action == TCCombat.CombatAction.Round && actor.alive)
            this.m_DamageValue = actor.atk * 0.25f * 0.01f;
    }

    public void TargetMonsterUnderAttack()
    {
        ++this.m_Round;
        // Only the first two calls change the icon, and later calls just increment the counter.
        if (this.m_Round == 1)
            this.monster.cell.SetIcon(this.m_Sprite1, 1f);
        else if (this.m_Round == 2)
            this.monster.cell.SetIcon(this.m_Sprite2, 1f);
    }

    public void PlayerTriggerExplode()
    {
        this.monster.cell.otherEffectPlayer.PlayEffect(TCClickEffectManager.ClickType.Explode, new Vector2(200f, 200f));
        AudioClip otherAudio = Singleton<TCAudioManager>.Instance.GetOtherAudio("explode");
        this.monster.cell.clickAudioSource.Play(otherAudio);
        TCCombat combat = Singleton<TCPlayerManager>.Instance.player.combat;

        if (combat.alive)
            combat.Hurt(combat.hpMax * monster.combat.atk * 0.25f * 0.01f, TCCommon.AttackType.Pure, null, null, null);
        // Clearing this first makes OnMonsterDie skip the animation aimed at the target monster.
        this.m_TargetMonster = null;
        this.monster.combat.Die(null, true);
    }

    private void MonsterTriggerExplodeEffect(object param)
    {
        // This check runs again when the animation finishes, so a target that is dead or has no
        // cell gets neither the effect nor the damage.
        if (!this.m_TargetMonster.alive || this.m_TargetMonster.cell == null)
            return;
        this.m_TargetMonster.cell.otherEffectPlayer.PlayEffect(TCClickEffectManager.ClickType.Explode, new Vector2(200f, 200f));
        this.m_TargetMonster.cell.clickAudioSource.Play(Singleton<TCAudioManager>.Instance.GetOtherAudio("explode"));
        this.m_TargetMonster.combat.Hurt(this.m_TargetMonster.combat.hpMax * (float)param, TCCommon.AttackType.Pure, null, null, null);
    }

    protected override void _onExcute()
    {
    }
}
