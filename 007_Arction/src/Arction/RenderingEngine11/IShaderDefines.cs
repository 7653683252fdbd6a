/*
 * Defines a disposable source of shader preprocessor settings: a defines array as integers, a
 * string key for them, and turning an array into D3DCompiler macros.
 */
using System;

using SharpDX;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using SharpDX.Mathematics.Interop;
using SharpDX.D3DCompiler;
using SharpDX.Direct3D;

namespace Arction.RenderingEngine11
{
	internal interface IShaderDefines : IDisposable
	{
		int[] GetDefines();

		string GetDefinesKey();

		/// <summary>
		/// Takes the array as an argument, so it can build macros for any array, not only the one
		/// GetDefines returns.
		/// </summary>
		ShaderMacro[] CreateMacros(int[] defines);
	}
}
