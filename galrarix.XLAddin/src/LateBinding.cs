/*
 * Late-bound member access through reflection: the member's declared parameter count is looked up
 * on ObjType, and the call is then made on the object's runtime type.
 */
using System;
using System.Reflection;

namespace galrarix.XLAddin
{
    class LateBinding
    {


        /// <summary>
        /// Invoke a method or read a property of an object by name, filling any parameters
        /// not supplied by the caller with Missing.Value
        /// </summary>
        /// <typeparam name="TRet"></typeparam>
        /// <param name="Obj"></param>
        /// <param name="ObjType"></param>
        /// <param name="MethodName"></param>
        /// <param name="CallerParams"></param>
        /// <returns></returns>
        public static TRet Invoke<TRet>(object Obj, Type ObjType,  string MethodName, params object[] CallerParams) where TRet : class
        {
            int MethodParmsCount = 0;
            BindingFlags MemberFlag;
            MemberInfo[] MemberInfo = ObjType.GetMember(MethodName, BindingFlags.Instance |
                                       BindingFlags.Public | BindingFlags.IgnoreCase);

            // Only the first member matching the name, compared case-insensitively, decides
            // whether it is treated as a method or a property; fields, events and other member
            // kinds return null.
            switch (MemberInfo[0].MemberType)
            {
                case MemberTypes.Method:
                    MethodParmsCount = ObjType.GetMethod(MethodName, BindingFlags.Instance |
                                        BindingFlags.Public | BindingFlags.IgnoreCase).GetParameters().Length;
                    MemberFlag = BindingFlags.InvokeMethod;
                    break;
                case MemberTypes.Property:
                    MethodParmsCount = ObjType.GetProperty(MethodName, BindingFlags.Instance |
                                        BindingFlags.Public | BindingFlags.IgnoreCase).GetIndexParameters().Length;
                    MemberFlag = BindingFlags.GetProperty;
                    break;
                default:
                   return default(TRet);
            }
            // Every slot starts as Missing.Value and the caller's arguments then overwrite from
            // the front, so a member with three parameters called with one argument gets (arg,
            // Missing, Missing). Passing more arguments than the member declares makes CopyTo
            // throw.
            object[] invokeParms = new object[MethodParmsCount];

            for (int i = 0; i < MethodParmsCount; i++)
                invokeParms[i] = Missing.Value;

            if (CallerParams != null)
                CallerParams.CopyTo(invokeParms, 0);

            // The result is cast with as, so a value that is not a TRet comes back as null rather
            // than throwing.
            return Obj.GetType().InvokeMember(MethodName, MemberFlag | BindingFlags.Instance | BindingFlags.Public, null, Obj, invokeParms) as TRet;
        }
    }
}
