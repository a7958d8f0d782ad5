/*
 * Config type for TCEmpty; it adds no fields to TCActorConfig.
 */
using UnityEngine;

public class TCEmptyConfig : TCActorConfig
{
}
