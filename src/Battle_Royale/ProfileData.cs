/*
 * Serializable profile type that adds nothing to its base class.
 */
using System;

namespace Battle_Royale
{
	[Serializable]
	public class ProfileData : ProfilePlayfabJsonUtilitySerializable
	{
	}
}
