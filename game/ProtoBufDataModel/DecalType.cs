/*
 * Decal kinds stored per DecalInfo_NEW; MAX, value 3, follows the three kinds.
 */
namespace ProtoBufDataModel
{
	public enum DecalType
	{
		Sponsor,
		Number,
		Generic,
		MAX
	}
}
