using System;
using System.Runtime.InteropServices;

using com.prilatro.gardetix.engine;

namespace com.prilatro.gardetix.impl.engine
{
public class IInputInvoker
{
	private const int IFACE = 154, CLEAR = 0;

	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct ClearParameters
	{
		internal void* engine, target;
		internal byte keepMemory;
	}

	public unsafe void Clear (EngineObject target, bool keepMemory)
	{
		ClearParameters p = new ClearParameters { keepMemory = (byte) (keepMemory ? 1 : 0) };
		Invocation.Void (target, IFACE, CLEAR, &p, sizeof (ClearParameters));
	}
}

public class IStructuredInputInvoker : IInputInvoker
{
	private const int IFACE = 159, SET_HANDWRITING_RECOMMENDATIONS = 1, START_INPUT_UNIT = 2, END_INPUT_UNIT = 3, ADD_STRING = 4;

	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct ValueParameters
	{
		internal void* engine, target;
		internal int value;
	}

	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct AddStringParameters
	{
		internal void* engine, target, charset;
		internal voString* str;
	}

	public unsafe void SetHandwritingRecommendations (EngineObject target, HandwritingRecommendations recommendations)
	{
		ValueParameters p = new ValueParameters { value = (int) recommendations };
		Invocation.Void (target, IFACE, SET_HANDWRITING_RECOMMENDATIONS, &p, sizeof (ValueParameters));
	}

	public unsafe void StartInputUnit (EngineObject target, InputUnit unit)
	{
		ValueParameters p = new ValueParameters { value = (int) unit };
		Invocation.Void (target, IFACE, START_INPUT_UNIT, &p, sizeof (ValueParameters));
	}

	public unsafe void EndInputUnit (EngineObject target, InputUnit unit)
	{
		ValueParameters p = new ValueParameters { value = (int) unit };
		Invocation.Void (target, IFACE, END_INPUT_UNIT, &p, sizeof (ValueParameters));
	}

	public void AddString (EngineObject target, string text)
	{
		AddString (target, null, Invocation.Text (text));
	}

	public unsafe void AddString (EngineObject target, Charset charset, byte[] text)
	{
		fixed (byte* bytes = text)
		{
			voString str = new voString { bytes = bytes, byteCount = text.Length };
			AddStringParameters p = new AddStringParameters { charset = Invocation.Ref (charset), str = &str };
			Invocation.Void (target, IFACE, ADD_STRING, &p, sizeof (AddStringParameters));
		}
	}
}

public sealed unsafe class ICharsetInvoker
{
	private const int IFACE = 151, GET_CODED_CHARACTER_SET = 0, GET_CHARACTER_ENCODING_SCHEME = 1, SET_CHARACTER_ENCODING_SCHEME = 2,
		GET_DEFAULT_CHARACTER = 3, SET_DEFAULT_CHARACTER = 4, ADD_MAPPING = 5, CONVERT = 6;

	[StructLayout (LayoutKind.Sequential)]
	private struct Parameters
	{
		internal void* engine, target;
		internal int value, value2;
	}

	[StructLayout (LayoutKind.Sequential)]
	private struct ConvertParameters
	{
		internal void* engine, target, charset;
		internal voString* str, result;
	}

	public CodedCharacterSet GetCodedCharacterSet (EngineObject target)
	{
		Parameters p = new Parameters ();
		return (CodedCharacterSet) Invocation.Object (target, IFACE, GET_CODED_CHARACTER_SET, &p, sizeof (Parameters));
	}

	public CharacterEncodingScheme GetCharacterEncodingScheme (EngineObject target)
	{
		Parameters p = new Parameters ();
		return (CharacterEncodingScheme) Invocation.Int (target, IFACE, GET_CHARACTER_ENCODING_SCHEME, &p, sizeof (Parameters));
	}

	public void SetCharacterEncodingScheme (EngineObject target, CharacterEncodingScheme scheme)
	{
		Parameters p = new Parameters { value = (int) scheme };
		Invocation.Void (target, IFACE, SET_CHARACTER_ENCODING_SCHEME, &p, sizeof (Parameters));
	}

	public int GetDefaultCharacter (EngineObject target)
	{
		Parameters p = new Parameters ();
		return Invocation.Int (target, IFACE, GET_DEFAULT_CHARACTER, &p, sizeof (Parameters));
	}

	public void SetDefaultCharacter (EngineObject target, int codePoint)
	{
		Parameters p = new Parameters { value = codePoint };
		Invocation.Void (target, IFACE, SET_DEFAULT_CHARACTER, &p, sizeof (Parameters));
	}

	public void AddMapping (EngineObject target, int codePoint, int internalCharacter)
	{
		Parameters p = new Parameters { value = codePoint, value2 = internalCharacter };
		Invocation.Void (target, IFACE, ADD_MAPPING, &p, sizeof (Parameters));
	}

	public byte[] Convert (EngineObject target, Charset charset, byte[] text)
	{
		fixed (byte* bytes = text)
		{
			voString str = new voString { bytes = bytes, byteCount = text.Length }, result = new voString ();
			ConvertParameters p = new ConvertParameters { charset = Invocation.Ref (charset), str = &str, result = &result };
			return Invocation.Bytes (target, IFACE, CONVERT, &p, sizeof (ConvertParameters), &result);
		}
	}
}

public sealed unsafe class IAttachTargetInvoker
{
	private const int IFACE = 152, GET_ATTACHED_COUNT = 0, ATTACH = 1, DETACH = 2, GET_ATTACHED_AT = 3;

	[StructLayout (LayoutKind.Sequential)]
	private struct Parameters
	{
		internal void* engine, target, obj;
		internal uint index;
	}

	public uint GetAttachedCount (EngineObject target)
	{
		Parameters p = new Parameters ();
		return (uint) Invocation.Int (target, IFACE, GET_ATTACHED_COUNT, &p, sizeof (Parameters));
	}

	public void Attach (EngineObject target, EngineObject obj)
	{
		Parameters p = new Parameters { obj = obj.NativeReference };
		Invocation.Void (target, IFACE, ATTACH, &p, sizeof (Parameters));
	}

	public void Detach (EngineObject target, EngineObject obj)
	{
		Parameters p = new Parameters { obj = obj.NativeReference };
		Invocation.Void (target, IFACE, DETACH, &p, sizeof (Parameters));
	}

	public EngineObject GetAttachedAt (EngineObject target, uint index)
	{
		Parameters p = new Parameters { index = index };
		return Invocation.Object (target, IFACE, GET_ATTACHED_AT, &p, sizeof (Parameters));
	}
}

public sealed unsafe class ICompilableInvoker
{
	private const int IFACE = 153, IS_COMPILED = 0, COMPILE = 1, DECOMPILE = 2;

	[StructLayout (LayoutKind.Sequential)]
	private struct Parameters
	{
		internal void* engine, target, progress, param;
	}

	public bool IsCompiled (EngineObject target)
	{
		Parameters p = new Parameters ();
		return Invocation.Bool (target, IFACE, IS_COMPILED, &p, sizeof (Parameters));
	}

	public void Compile (EngineObject target, Progress progress)
	{
		Parameters p = new Parameters { progress = Invocation.Callback (progress) };
		Invocation.Void (target, IFACE, COMPILE, &p, sizeof (Parameters));
		GC.KeepAlive (progress);
	}

	public void Decompile (EngineObject target, Progress progress)
	{
		Parameters p = new Parameters { progress = Invocation.Callback (progress) };
		Invocation.Void (target, IFACE, DECOMPILE, &p, sizeof (Parameters));
		GC.KeepAlive (progress);
	}
}
}
