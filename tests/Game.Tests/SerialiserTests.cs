/*
 * Checks that paint configuration and decal data written by protobuf-net's own runtime type model
 * are read back intact by the game's rcSerialiser. RoundTrip writes with a freshly created model,
 * rewinds the stream and reads it with rcSerialiser as the asked type. The assembly attribute
 * turns off parallel running for every test here, as tests change shared statics such as
 * HttpClient.DefaultProxy.
 */
using System.IO;
using ProtoBuf.Meta;
using ProtoBufDataModel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public class SerialiserTests
	{
		static T RoundTrip<T>(T zValue)
		{
			MemoryStream stream = new MemoryStream();
			RuntimeTypeModel.Create().Serialize(stream, zValue);
			// Serialize leaves the position at the end of what it wrote; without this rewind the
			// read would start past all the data.
			stream.Position = 0;
			return (T)new rcSerialiser().Deserialize(stream, null, typeof(T));
		}

		[Fact]
		public void ReadsPaintConfigWrittenByProtobufNet()
		{
			All all = new All();
			all.m_ConfigName = "Livery";
			all.m_PaintPatternIndex = 2;
			all.m_PaintAreaRoof.m_InheritColorsFromBody = false;
			all.m_PaintAreaRoof.m_PatternColorR = new Col { R = 0.25f, G = 0.5f, B = 0.75f };
			all.m_PaintAreaBody.m_EnvmapShininessB = 7f;
			all.m_DecalExclusions.Add("Roof");
			all.NumberPattern = NumberPatternType.BRG;

			All read = RoundTrip(all);

			Assert.Equal("Livery", read.m_ConfigName);
			Assert.Equal(2, read.m_PaintPatternIndex);
			Assert.False(read.m_PaintAreaRoof.m_InheritColorsFromBody);
			// Distinct channel values, 0.5 for G and 0.75 for B, show that the nested colour's
			// fields land in their own slots rather than being swapped.
			Assert.Equal(0.75f, read.m_PaintAreaRoof.m_PatternColorR.B);
			Assert.Equal(0.5f, read.m_PaintAreaRoof.m_PatternColorR.G);
			Assert.Equal(7f, read.m_PaintAreaBody.m_EnvmapShininessB);
			Assert.Equal(new[] { "Roof" }, read.m_DecalExclusions);
			Assert.Equal(NumberPatternType.BRG, read.NumberPattern);
		}

		[Fact]
		public void ReadsDecalsWrittenByProtobufNet()
		{
			AllDecal_NEW decals = new AllDecal_NEW();
			DecalArea_NEW area = new DecalArea_NEW();
			// Only W of the rotation is set, so the read rotation shows that a partly filled
			// nested message survives.
			area.Decals.Add(new DecalInfo_NEW { InUse = true, Offset = new Vec3 { X = 1f, Y = 2f, Z = 3f }, Rotation = new Quat { W = 1f }, Scale = 0.5f, DecalTexName = "Sponsor_3", DecalType = DecalType.Number });
			decals.DecalAreas.Add(area);
			decals.DecalTexNames.Add("Sponsor_3");

			AllDecal_NEW read = RoundTrip(decals);

			DecalInfo_NEW decal = read.DecalAreas[0].Decals[0];
			Assert.True(decal.InUse);
			Assert.Equal(3f, decal.Offset.Z);
			Assert.Equal(1f, decal.Rotation.W);
			Assert.Equal(0.5f, decal.Scale);
			Assert.Equal("Sponsor_3", decal.DecalTexName);
			Assert.Equal(DecalType.Number, decal.DecalType);
			Assert.Equal(new[] { "Sponsor_3" }, read.DecalTexNames);
		}
	}
}
