// Stand-in for SharpDX.D3DCompiler (not served): the HLSL compiler belongs to the Direct3D host, which this machine
// lacks. Compile answers as a compiler that produces no output: a result with errors and no bytecode, which the
// engine reports and stops on. Bytecode that already exists (a precompiled shader read from a stream) is kept as bytes.
using System;
using System.IO;
using SharpDX.Direct3D;

namespace SharpDX.D3DCompiler
{
    [Flags]
    public enum ShaderFlags
    {
        None = 0,
        SkipOptimization = 1 << 2,
        OptimizationLevel3 = 1 << 15
    }

    [Flags]
    public enum EffectFlags
    {
        None = 0
    }

    // Include handlers are passed as null by the engine: no member is called.
    public interface Include
    {
    }

    public class ShaderBytecode : IDisposable
    {
        public const string NoCompilerMessage = "No HLSL compiler: the Direct3D host is not on this machine.";

        public ShaderBytecode(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; private set; }

        public static CompilationResult Compile(string shaderSource, string entryPoint, string profile, ShaderFlags shaderFlags,
            EffectFlags effectFlags, ShaderMacro[] defines, Include include, string sourceFileName)
        {
            return new CompilationResult(null, Result.Fail, NoCompilerMessage);
        }

        public static ShaderBytecode Load(Stream stream)
        {
            var memory = new MemoryStream();
            stream.CopyTo(memory);
            return new ShaderBytecode(memory.ToArray());
        }

        public static implicit operator byte[](ShaderBytecode bytecode)
        {
            return bytecode?.Data;
        }

        public void Dispose()
        {
            Data = null;
        }
    }

    public class CompilationResult : IDisposable
    {
        public CompilationResult(ShaderBytecode bytecode, Result resultCode, string message)
        {
            Bytecode = bytecode;
            ResultCode = resultCode;
            Message = message;
        }

        public ShaderBytecode Bytecode { get; private set; }
        public Result ResultCode { get; private set; }
        public string Message { get; private set; }
        public bool HasErrors => ResultCode.Failure;

        public static implicit operator ShaderBytecode(CompilationResult result)
        {
            return result?.Bytecode;
        }

        public void Dispose()
        {
            Bytecode?.Dispose();
        }
    }

    // The input signature is handed to the device as the whole bytecode, which the device accepts in its place.
    public class ShaderSignature : IDisposable
    {
        public ShaderSignature(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; private set; }

        public static ShaderSignature GetInputSignature(ShaderBytecode bytecode)
        {
            return new ShaderSignature(bytecode?.Data);
        }

        public static implicit operator byte[](ShaderSignature signature)
        {
            return signature?.Data;
        }

        public void Dispose()
        {
        }
    }
}
