/*
 * Abstract base for the library's exceptions. Each instance carries a business name, code, name,
 * cause, solution, message and an optional root exception. The public constructor stores the code,
 * message and root, then passes the code and the instance to the subclass dictionary's
 * FetchException. ToString and GetBrief render the fields, skipping empty values and the
 * placeholder "未知". Serialization writes and reads the same seven keys, so both sides must change
 * together.
 */
using System;
using System.Text;
using System.Reflection;

namespace RALVAZA.Base.Exceptions
{
    [Serializable]
    public abstract class Exception : System.Exception 
    {
        /// <summary>
        /// 获取异常字典，每种类型的异常应该返回一个字典。
        /// </summary>
        /// <returns></returns>
        abstract protected ExceptionDic GetDic();
        /// <summary>
        /// 类型代码
        /// </summary>
        public string BusinessName = "";
        /// <summary>
        /// 异常代码
        /// </summary>
        public string Code = "";
        /// <summary>
        /// 异常名称
        /// </summary>
        public string Name = "";
        /// <summary>
        /// 发生原因
        /// </summary>
        public string Cause = "";
        /// <summary>
        /// 处理措施
        /// </summary>
        public string Solution = "";
        /// <summary>
        /// 实际异常消息
        /// </summary>
        public string Msg = "";
        /// <summary>
        /// Root is private; callers see it only through ToString and GetBrief.
        /// </summary>
        private System.Exception Root = null;

    
        
        /// <summary>
        /// Rebuilds an instance from serialized data. Every key read here must have been written by
        /// GetObjectData, or GetString throws.
        /// </summary>
        public Exception(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
          : base(info, context)
        {  
            BusinessName = info.GetString("BusinessName");
            Code = info.GetString("Code");
            Name = info.GetString("Name");
            Cause = info.GetString("Cause");
            Solution = info.GetString("Solution");
            Msg = info.GetString("Msg");
            try
            {
                // Inside this namespace, Exception means this abstract class, so the first attempt
                // reads Root as one of the library's own exceptions. If that fails, the catch
                // reads it again as a plain System.Exception.
                Root = (Exception)info.GetValue("Root", typeof(Exception));
            } 
            catch (System.Exception e)
            {
                e.ToString();
                Root = (System.Exception)info.GetValue("Root", typeof(System.Exception));
            }
        }
        /// <summary>
        /// Calls the base first so the standard exception data is stored, then adds the seven
        /// custom keys that the serialization constructor reads.
        /// </summary>
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("BusinessName", BusinessName);
            info.AddValue("Code", Code);
            info.AddValue("Name", Name);
            info.AddValue("Cause", Cause);
            info.AddValue("Solution", Solution);
            info.AddValue("Msg", Msg);
            info.AddValue("Root", Root);
        }

        public Exception(string code, string message, System.Exception root)
        {
            Code = code;
            Root = root;
            Msg = message;
            // GetDic is virtual and runs before the subclass constructor body. An override must
            // not rely on fields the subclass sets in its own constructor; ExLog's override uses
            // only a static field.
            this.GetDic().FetchException(Code, this);

        }
        /// <summary>
        /// 获取异常相关信息。
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Each part is appended only when it is non-null, non-empty and (except BusinessName)
            // not "未知". Example: BusinessName "日志", Code "L01", Name "N", Msg "m" and the rest
            // empty give [模块：日志]L01(N)：(m)，
            string s = "";
            
            if (BusinessName != null && !BusinessName.Equals(""))
            {
                s += "[模块：" + BusinessName+ "]";
            }
            
            if (Code != null && !Code.Equals("") && !Code.Equals("未知"))
            {
                s += Code + "";
            }
            
            if (Name != null && !Name.Equals("")  && !Name.Equals("未知"))
            {
                s += "(" + Name + ")：";
            }
            
            if (Cause != null && !Cause.Equals("") && !Cause.Equals("未知"))
            {
                s += Cause;
            }
           
            if (Msg != null && !Msg.Equals("")  && !Msg.Equals("未知"))
            {
                s += "(" + Msg + ")，";
            }
            
            if (Solution != null && !Solution.Equals("") && !Solution.Equals("未知"))
            {
                s += Solution + "。";
            }
            if (Root != null)
            {
                // The root's own ToString follows after a \n\r break, so nested library exceptions
                // render recursively.
                s += "\n\r" + Root.ToString();

            }
            return s;
        }

        /// <summary>
        /// 获取异常简介

        /// </summary>
        /// <returns></returns>
        public string GetBrief()
        {
            string s = "";

            if (Cause != null && !Cause.Equals("") && !Cause.Equals("未知"))
            {
                s += Cause;
            }

            if (Msg != null && !Msg.Equals("") && !Msg.Equals("未知"))
            {
                // With no Cause the message stands alone; with a Cause it goes in parentheses
                // after it, e.g. Cause "c" and Msg "m" give c(m).
                if (s.Equals(""))
                {
                    s += Msg;
                }
                else
                {
                    s += "(" + Msg + ")";
                }
            }

            // Only roots that are this library's exceptions are followed; a plain System.Exception
            // root adds nothing to the brief.
            if (Root != null && typeof(RALVAZA.Base.Exceptions.Exception).IsInstanceOfType(Root))
            {

                s = s + "\n\r" + ((RALVAZA.Base.Exceptions.Exception)Root).GetBrief();
            }
            return s;
        }
    }
}
