/*
 * Adds experience points to the model, cutting any fraction off toward zero.
 */
namespace IXTADOR.IxneLio.Shared.Business
{
	public static class PublicProfileVO
	{
		public static void AddExperience(float points) => iOS.Model.Instance.AddProgressPoints((int)points);
	}
}
