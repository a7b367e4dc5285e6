/*
 * Declares an internal contract for storing a permission as an int and querying it by
 * EPermissionType.
 */
using RALVAZA.Base.Entity;
using RALVAZA.Base.Constant;

namespace RALVAZA.Base.Entity.Permission
{
	internal interface IPermission
	{
		void setPermission(int PermissionType);

		bool getPermission(EPermissionType PermissionType);
	}
}
