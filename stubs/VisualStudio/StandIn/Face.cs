// Stand-in: Visual Studio 本体の代役（VS そのものではない）。VS が渡す EnvDTE の COM オブジェクトの代わりに、
// 普通のクラスを EnvDTE/EnvDTE80 のインターフェースに見せる。パッケージが呼ばないメンバーは中身を持たない。
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace VisualStudioStandIn
{
    /// <summary>
    /// 代役オブジェクトの基底。Face は Faces に挙げたインターフェースとして見える透過プロキシで、
    /// その呼び出しは同じ名前・同じ引数の数の公開メンバー（プロパティは get_X）へ渡る。
    /// 持たないメンバーを呼ぶと NotImplementedException になる。
    /// </summary>
    public abstract class StandInObject
    {
        object _face;

        public abstract Type[] Faces { get; }

        public object Face
        {
            get { return _face ?? (_face = new FaceProxy(this).GetTransparentProxy()); }
        }

        /// <summary>Face から代役オブジェクトへ戻す（Face でなければ null）</summary>
        public static T Of<T>(object face) where T : class
        {
            if (face == null || !RemotingServices.IsTransparentProxy(face)) return face as T;
            FaceProxy proxy = RemotingServices.GetRealProxy(face) as FaceProxy;
            return proxy == null ? null : proxy._target as T;
        }
    }

    class FaceProxy : RealProxy, IRemotingTypeInfo
    {
        internal readonly StandInObject _target;

        public FaceProxy(StandInObject target)
            : base(target.Faces[0])
        {
            _target = target;
        }

        public string TypeName { get; set; }

        public bool CanCastTo(Type fromType, object o)
        {
            return _target.Faces.Any(face => fromType.IsAssignableFrom(face));
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            object[] args = call.Args.Select(arg => StandInObject.Of<StandInObject>(arg) ?? arg).ToArray();
            MethodInfo method = _target.GetType().GetMethods()
                .FirstOrDefault(m => m.Name == call.MethodName && m.GetParameters().Length == args.Length);
            if (method == null)
            {
                return new ReturnMessage(new NotImplementedException(
                    "代役にないメンバー: " + call.MethodBase.DeclaringType.Name + "." + call.MethodName), call);
            }
            try
            {
                object ret = method.Invoke(_target, args);
                StandInObject standIn = ret as StandInObject;
                return new ReturnMessage(standIn != null ? standIn.Face : ret, args, args.Length, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException ex)
            {
                return new ReturnMessage(ex.InnerException, call);
            }
        }
    }
}
