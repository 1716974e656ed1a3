/*
 * Protobuf contract pairing decal areas with a list of decal texture names; the constructor starts
 * both as empty lists, never null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoBufDataModel
{
	[ProtoContract]
	public class AllDecal_NEW
	{
		[ProtoMember(1, IsRequired = true)]
		public List<DecalArea_NEW> DecalAreas { get; set; }

		[ProtoMember(2, IsRequired = true)]
		public List<string> DecalTexNames { get; set; }

		public AllDecal_NEW()
		{
			DecalAreas = new List<DecalArea_NEW>();
			DecalTexNames = new List<string>();
		}
	}
}
