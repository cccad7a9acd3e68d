/*
 * Keeps one SysAdminInfo in the context's data under the key "SysAdminInfo". Initialize must run
 * before GetSysAdminUser, which the Create and AddSysAdmin commands both call.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.AdmiUser;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
	public static class CommandContextExtensions
	{
		public static void Initialize(this CommandContext context)
		{
			context.SetContextData("SysAdminInfo", new SysAdminInfo());
		}

		public static SysAdminInfo GetSysAdminUser(this CommandContext context)
		{
			return context.GetContextData<SysAdminInfo>("SysAdminInfo");
		}
	}
}
