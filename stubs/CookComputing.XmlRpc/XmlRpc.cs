// Stand-in for XML-RPC.NET (CookComputing.XmlRpc): only what GalvoNia uses. A proxy for an interface whose methods
// carry [XmlRpcMethod] sends each call as an XML-RPC methodCall over HTTP POST and reads the methodResponse into the
// return type (structs to classes by member name). HTTP error statuses, faults and unreadable answers raise
// XmlRpcException; a failure to connect or a timeout stays a WebException.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace CookComputing.XmlRpc
{
    public interface IXmlRpcProxy
    {
        string Url { get; set; }
        bool KeepAlive { get; set; }
        Encoding XmlEncoding { get; set; }
        int Timeout { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class XmlRpcMethodAttribute : Attribute
    {
        public XmlRpcMethodAttribute(string method)
        {
            Method = method;
        }

        public string Method { get; }
    }

    [Serializable]
    public class XmlRpcException : Exception
    {
        public XmlRpcException(string message) : base(message)
        {
        }
    }

    public class XmlRpcRequestEventArgs : EventArgs
    {
        public long RequestNum { get; internal set; }
        public Stream RequestStream { get; internal set; }
    }

    public class XmlRpcResponseEventArgs : EventArgs
    {
        public long RequestNum { get; internal set; }
        public Stream ResponseStream { get; internal set; }
    }

    public abstract class XmlRpcLogger
    {
        public void Attach(IXmlRpcProxy proxy)
        {
            ((XmlRpcProxyGen)RemotingServices.GetRealProxy(proxy)).Logger = this;
        }

        protected internal virtual void OnRequest(object sender, XmlRpcRequestEventArgs e)
        {
        }

        protected internal virtual void OnResponse(object sender, XmlRpcResponseEventArgs e)
        {
        }
    }

    public class XmlRpcProxyGen : RealProxy, IRemotingTypeInfo
    {
        static long _requestNum;
        readonly Type _type;
        readonly Dictionary<string, object> _properties = new Dictionary<string, object>
        {
            { "KeepAlive", true }, { "XmlEncoding", Encoding.UTF8 }, { "Timeout", 100000 }
        };
        internal XmlRpcLogger Logger;

        XmlRpcProxyGen(Type type) : base(type)
        {
            _type = type;
        }

        public static T Create<T>()
        {
            return (T)new XmlRpcProxyGen(typeof(T)).GetTransparentProxy();
        }

        public string TypeName { get; set; }

        public bool CanCastTo(Type fromType, object o)
        {
            return fromType.IsAssignableFrom(_type);
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            try
            {
                object result = null;
                if (call.MethodName.StartsWith("set_"))
                    _properties[call.MethodName.Substring(4)] = call.Args[0];
                else if (call.MethodName.StartsWith("get_"))
                    result = _properties.TryGetValue(call.MethodName.Substring(4), out result) ? result : null;
                else
                    result = Call((MethodInfo)call.MethodBase, call.Args);
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
            catch (Exception ex)
            {
                return new ReturnMessage(ex, call);
            }
        }

        object Call(MethodInfo method, object[] args)
        {
            long num = Interlocked.Increment(ref _requestNum);
            var call = new XElement("methodCall", new XElement("methodName", method.GetCustomAttribute<XmlRpcMethodAttribute>().Method),
                new XElement("params", args.Select(a => new XElement("param", Serialize(a)))));
            var request = new MemoryStream();
            using (var writer = XmlWriter.Create(request, new XmlWriterSettings { Encoding = (Encoding)_properties["XmlEncoding"], CloseOutput = false }))
                call.Save(writer);
            Logger?.OnRequest(this, new XmlRpcRequestEventArgs { RequestNum = num, RequestStream = request });

            var web = (HttpWebRequest)WebRequest.Create((string)_properties["Url"]);
            web.Method = "POST";
            web.ContentType = "text/xml";
            web.KeepAlive = (bool)_properties["KeepAlive"];
            web.Timeout = (int)_properties["Timeout"];
            web.ContentLength = request.Length;
            using (var stream = web.GetRequestStream())
                request.WriteTo(stream);
            var response = new MemoryStream();
            try
            {
                using (var answer = web.GetResponse())
                    answer.GetResponseStream().CopyTo(response);
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse http)
            {
                throw new XmlRpcException("Server returned HTTP " + (int)http.StatusCode + " " + http.StatusDescription);
            }
            Logger?.OnResponse(this, new XmlRpcResponseEventArgs { RequestNum = num, ResponseStream = response });

            try
            {
                response.Position = 0;
                XElement root = XDocument.Load(response).Root;
                XElement fault = root.Element("fault");
                if (fault != null)
                {
                    var members = fault.Descendants("member").ToDictionary(m => (string)m.Element("name"), m => m.Element("value").Value);
                    throw new XmlRpcException("Server fault " + members["faultCode"] + ": " + members["faultString"]);
                }
                return Deserialize(root.Element("params").Element("param").Element("value"), method.ReturnType);
            }
            catch (Exception ex) when (!(ex is XmlRpcException))
            {
                throw new XmlRpcException("Response could not be read: " + ex.Message);
            }
        }

        static XElement Serialize(object o)
        {
            object content;
            if (o is string || o is Enum)
                content = new XElement("string", o.ToString());
            else if (o is int)
                content = new XElement("i4", o);
            else if (o is bool b)
                content = new XElement("boolean", b ? 1 : 0);
            else if (o is double d)
                content = new XElement("double", d.ToString(CultureInfo.InvariantCulture));
            else if (o is Array a)
                content = new XElement("array", new XElement("data", a.Cast<object>().Select(Serialize)));
            else
                content = new XElement("struct", Members(o.GetType()).Select(m => new { m.Name, Value = Get(m, o) }).Where(m => m.Value != null)
                    .Select(m => new XElement("member", new XElement("name", m.Name), Serialize(m.Value))));
            return new XElement("value", content);
        }

        static object Deserialize(XElement value, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            XElement content = value.Elements().FirstOrDefault();
            switch (content?.Name.LocalName)
            {
                case null:
                case "string":
                    return value.Value;
                case "i4":
                case "int":
                    return int.Parse(content.Value, CultureInfo.InvariantCulture);
                case "boolean":
                    return content.Value.Trim() == "1";
                case "double":
                    return double.Parse(content.Value, CultureInfo.InvariantCulture);
                case "array":
                    var items = content.Element("data").Elements("value").ToList();
                    Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                    for (int i = 0; i < items.Count; i++)
                        array.SetValue(Deserialize(items[i], type.GetElementType()), i);
                    return array;
                case "struct":
                    object result = Activator.CreateInstance(type);
                    foreach (XElement member in content.Elements("member"))
                    {
                        MemberInfo target = Members(type).FirstOrDefault(m => m.Name == (string)member.Element("name"));
                        if (target is PropertyInfo p)
                            p.SetValue(result, Deserialize(member.Element("value"), p.PropertyType));
                        else if (target is FieldInfo f)
                            f.SetValue(result, Deserialize(member.Element("value"), f.FieldType));
                    }
                    return result;
                default:
                    throw new XmlRpcException("Unsupported XML-RPC type " + content.Name);
            }
        }

        static IEnumerable<MemberInfo> Members(Type type)
        {
            return type.GetProperties().Where(p => p.GetIndexParameters().Length == 0).Cast<MemberInfo>().Concat(type.GetFields());
        }

        static object Get(MemberInfo member, object o)
        {
            return member is PropertyInfo p ? p.GetValue(o) : ((FieldInfo)member).GetValue(o);
        }
    }
}
