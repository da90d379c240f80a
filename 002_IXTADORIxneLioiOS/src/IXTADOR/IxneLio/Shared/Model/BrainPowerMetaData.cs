namespace IXTADOR.IxneLio.Shared.Model
{
	/// <summary>What a chess brain-power product carries.</summary>
	public class BrainPowerMetaData
	{
	}
}
