/*
 * A reset-password reply: a message, and a Success that is nullable, so it can be unknown as well
 * as true or false.
 */
namespace IXTADOR.IxneLio.Shared.Business.ReturnResults
{
	public class ResetUserPasswordResult
	{
		public string Message { get; set; }

		public ResetUserPasswordResultObject ResultObject { get; set; }
	}

	public class ResetUserPasswordResultObject
	{
		public bool? Success { get; set; }
	}
}
