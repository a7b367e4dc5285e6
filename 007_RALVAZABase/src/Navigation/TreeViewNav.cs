/*
 * Declares TreeViewNav, a public class with no members, so its instances carry no state and no
 * behaviour.
 */
#region Using Directives


using RALVAZA.Base;
using RALVAZA.Base.Constant;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Exceptions;

using RALVAZA.Base.Entity.Business;

#endregion

namespace RALVAZA.Base.Navigation
{
    public class TreeViewNav 
    {
    }
}
