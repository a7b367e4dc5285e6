/*
 * Keeps the client's single logged-in user, created on first request. The private constructor
 * leaves CreateInstance as the only way to get it, and the lock makes concurrent first calls share
 * one instance.
 */
using System;
using RALVAZA.Windows.Entity;

namespace RALVAZA.Windows.Controller
{
    /// <summary>
    /// 当前登录用户(整个客户端只有一个)
    /// </summary>
    [Serializable]
    public class LoginUser : WinUser
    {
        private static LoginUser m_Instance = null;
        private static readonly object m_Lock = new object();

        private LoginUser()
        {
        }

        /// <summary>
        /// 取得当前登录用户，第一次调用时创建
        /// </summary>
        public static LoginUser CreateInstance()
        {
            lock (m_Lock)
            {
                if (m_Instance == null)
                    m_Instance = new LoginUser();
                return m_Instance;
            }
        }
    }
}
