/// <summary>
/// A championship common state type that adds no members of its own.
/// </summary>
public class rcGoRace_CommonState_Champ : rcGoRace_BaseCommonState 
{
}
