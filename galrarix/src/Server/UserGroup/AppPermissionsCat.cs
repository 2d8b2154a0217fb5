/*
 * App permission kinds with explicit values 1 to 3, then WriteBack at 30.
 */
namespace galrarix.Server.UserGroup
{
	public enum AppPermissionsCat
	{
		OfficeExcel=1,
		OfficeInfoPath=2,
		SilverLight=3,
		WriteBack = 30
		
	}
}
