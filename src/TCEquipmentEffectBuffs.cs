/// <summary>
/// Four equipment effects share one pattern, each with its own buff id: doOperate creates a buff
/// instance from that id and adds it to TCPlayerManager's player through the TCBuffQueue singleton,
/// and doInvalid fetches the player's buff by the same id and removes it. No class keeps fields, so
/// the queue is the only state linking the two calls.
/// </summary>
public class TCEquipmentEffect_1000 : TCEquipmentEffect
{
	public TCEquipmentEffect_1000(TCEquipmentConfig config, TCCombat combat)
		: base(config, combat)
	{
	}

	protected override void doOperate()
	{
		// Creating the instance does not attach it; the next line queues it on the player.
		TCBuffInstance buff_new = TCBuffManager.Instance.CreateBuffInstance(1400);
		TCBuffQueue.Instance.AddPlayerBuff(buff_new, TCPlayerManager.Instance.player);
	}

	protected override void doInvalid()
	{
		// Looks the buff up by id instead of holding buff_new, so this id must match the one in
		// doOperate.
		TCBuffInstance buff_old = TCBuffQueue.Instance.GetPlayerBuff(1400);
		TCBuffQueue.Instance.RemovePlayerBuff(buff_old, true);
	}
}

public class TCEquipmentEffect_1001 : TCEquipmentEffect
{
	public TCEquipmentEffect_1001(TCEquipmentConfig config, TCCombat combat)
		: base(config, combat)
	{
	}

	protected override void doOperate()
	{
		TCBuffInstance buff_new = TCBuffManager.Instance.CreateBuffInstance(1401);
		TCBuffQueue.Instance.AddPlayerBuff(buff_new, TCPlayerManager.Instance.player);
	}

	protected override void doInvalid()
	{
		TCBuffInstance buff_old = TCBuffQueue.Instance.GetPlayerBuff(1401);
		TCBuffQueue.Instance.RemovePlayerBuff(buff_old, true);
	}
}

public class TCEquipmentEffect_1002 : TCEquipmentEffect
{
	public TCEquipmentEffect_1002(TCEquipmentConfig config, TCCombat combat)
		: base(config, combat)
	{
	}

	protected override void doOperate()
	{
		TCBuffInstance buff_new = TCBuffManager.Instance.CreateBuffInstance(1402);
		TCBuffQueue.Instance.AddPlayerBuff(buff_new, TCPlayerManager.Instance.player);
	}

	protected override void doInvalid()
	{
		TCBuffInstance buff_old = TCBuffQueue.Instance.GetPlayerBuff(1402);
		TCBuffQueue.Instance.RemovePlayerBuff(buff_old, true);
	}
}

public class TCEquipmentEffect_1003 : TCEquipmentEffect
{
	public TCEquipmentEffect_1003(TCEquipmentConfig config, TCCombat combat)
		: base(config, combat)
	{
	}

	protected override void doOperate()
	{
		TCBuffInstance buff_new = TCBuffManager.Instance.CreateBuffInstance(1403);
		TCBuffQueue.Instance.AddPlayerBuff(buff_new, TCPlayerManager.Instance.player);
	}

	protected override void doInvalid()
	{
		// Same lookup-then-remove pairing as TCEquipmentEffect_1000, keyed on 1403.
		TCBuffInstance buff_old = TCBuffQueue.Instance.GetPlayerBuff(1403);
		TCBuffQueue.Instance.RemovePlayerBuff(buff_old, true);
	}
}
