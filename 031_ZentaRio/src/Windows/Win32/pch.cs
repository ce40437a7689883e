using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace Windows.Win32 {
  [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.275+02bc0c298e.RR")]
  internal static class PInvoke {
    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    [DllImport("KERNEL32.dll", ExactSpelling = true, SetLastError = true, EntryPoint = "GetPrivateProfileStringW")]
    [SupportedOSPlatform("windows5.0")]
    internal static extern uint GetPrivateProfileString(
        [Optional] global::Windows.Win32.Foundation.PCWSTR lpAppName,
        [Optional] global::Windows.Win32.Foundation.PCWSTR lpKeyName,
        [Optional] global::Windows.Win32.Foundation.PCWSTR lpDefault,
        [Optional] global::Windows.Win32.Foundation.PWSTR lpReturnedString,
        uint nSize,
        [Optional] global::Windows.Win32.Foundation.PCWSTR lpFileName);

    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    [DllImport("KERNEL32.dll", ExactSpelling = true, SetLastError = true, EntryPoint = "SetDllDirectoryW")]
    [SupportedOSPlatform("windows6.0.6000")]
    internal static extern global::Windows.Win32.Foundation.BOOL SetDllDirectory([Optional] global::Windows.Win32.Foundation.PCWSTR lpPathName);

    [SupportedOSPlatform("windows5.0")]
    internal static unsafe uint GetPrivateProfileString(
      [Optional] string lpAppName,
      [Optional] string lpKeyName,
      [Optional] string lpDefault,
      [Optional] Span<char> lpReturnedString,
      [Optional] string? lpFileName)
    {
      fixed (char* lpFileNameLocal = lpFileName)
      fixed (char* lpReturnedStringLocal = &global::System.Runtime.InteropServices.MemoryMarshal.GetReference(lpReturnedString))
      fixed (char* lpDefaultLocal = lpDefault)
      fixed (char* lpKeyNameLocal = lpKeyName)
      fixed (char* lpAppNameLocal = lpAppName)
        return GetPrivateProfileString((global::Windows.Win32.Foundation.PCWSTR)lpAppNameLocal, (global::Windows.Win32.Foundation.PCWSTR)lpKeyNameLocal, (global::Windows.Win32.Foundation.PCWSTR)lpDefaultLocal, (global::Windows.Win32.Foundation.PWSTR)lpReturnedStringLocal, (uint)lpReturnedString.Length, (global::Windows.Win32.Foundation.PCWSTR)lpFileNameLocal);
    }

    [SupportedOSPlatform("windows6.0.6000")]
    internal static unsafe global::Windows.Win32.Foundation.BOOL SetDllDirectory([Optional] string? lpPathName)
    {
      fixed (char* newPath = lpPathName)
        return SetDllDirectory((global::Windows.Win32.Foundation.PCWSTR)newPath);
    }
  }
}

namespace Windows.Win32.Foundation {
  [DebuggerDisplay("{Value}")]
  [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.275+02bc0c298e.RR")]
  internal readonly struct BOOL : IEquatable<BOOL>
  {
    internal readonly int Value;

    internal BOOL(int value)
    {
      this.Value = value;
    }

    public static implicit operator int(global::Windows.Win32.Foundation.BOOL value) => value.Value;

    public static explicit operator global::Windows.Win32.Foundation.BOOL(int value) => new global::Windows.Win32.Foundation.BOOL(value);

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool operator ==(global::Windows.Win32.Foundation.BOOL left, global::Windows.Win32.Foundation.BOOL right) => left.Value == right.Value;

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool operator !=(global::Windows.Win32.Foundation.BOOL left, global::Windows.Win32.Foundation.BOOL right) => !(left == right);

    public bool Equals(global::Windows.Win32.Foundation.BOOL other) => this.Value == other.Value;

    public override bool Equals(object? obj) => obj is global::Windows.Win32.Foundation.BOOL other && this.Equals(other);

    public override int GetHashCode() => this.Value.GetHashCode();

    public override string ToString() => $"0x{this.Value:x}";

    internal BOOL(bool value)
    {
      Value = value ? 1 : 0;
    }

    public static implicit operator bool(global::Windows.Win32.Foundation.BOOL value) => value.Value != 0;

    public static implicit operator global::Windows.Win32.Foundation.BOOL(bool value) => new global::Windows.Win32.Foundation.BOOL(value);
  }
}

namespace Windows.Win32.Foundation {
  /// <inheritdoc cref="PWSTR" path="*"/>
  [DebuggerDisplay("{DebuggerDisplay}")]
  [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.275+02bc0c298e.RR")]
  internal readonly unsafe struct PCWSTR : IEquatable<PCWSTR>
  {
    internal readonly char* Value;

    internal PCWSTR(char* value)
    {
      this.Value = value;
    }

    public static explicit operator char*(global::Windows.Win32.Foundation.PCWSTR value) => value.Value;

    public static implicit operator global::Windows.Win32.Foundation.PCWSTR(char* value) => new global::Windows.Win32.Foundation.PCWSTR(value);

    public bool Equals(global::Windows.Win32.Foundation.PCWSTR other) => Value == other.Value;

    public override bool Equals(object? obj) => obj is global::Windows.Win32.Foundation.PCWSTR other && this.Equals(other);

    public override int GetHashCode() => unchecked((int)this.Value);

    /// <inheritdoc cref="PWSTR.Length" path="*"/>
    internal int Length
    {
      get
      {
        var p = this.Value;
        if (p is not null)
        {
          for (; *p != '\0'; p++)
          {
          }
          return checked((int)(p - this.Value));
        }
        return 0;
      }
    }

    public override string? ToString() => this.Value != default ? new string(this.Value) : default;

    /// <inheritdoc cref="PWSTR.AsSpan" path="*"/>
    internal ReadOnlySpan<char> AsSpan() => this.Value != default ? new ReadOnlySpan<char>(this.Value, this.Length) : default;

    private string? DebuggerDisplay => this.ToString();
  }
}

namespace Windows.Win32.Foundation {
  /// <summary>Represents a native Win32 <see langword="PWSTR" />.</summary>
  [DebuggerDisplay("{DebuggerDisplay,nq}")]
  [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.275+02bc0c298e.RR")]
  internal readonly unsafe struct PWSTR : IEquatable<PWSTR>
  {
    internal readonly char* Value;

    internal PWSTR(char* value)
    {
      this.Value = value;
    }

    /// <inheritdoc cref="PWSTR(char*)"/>
    unsafe internal PWSTR(nint value)
        : this((char*)value)
    {
    }

    public static implicit operator char*(global::Windows.Win32.Foundation.PWSTR value) => value.Value;

    public static implicit operator global::Windows.Win32.Foundation.PWSTR(char* value) => new global::Windows.Win32.Foundation.PWSTR(value);

    public static bool operator ==(global::Windows.Win32.Foundation.PWSTR left, global::Windows.Win32.Foundation.PWSTR right) => left.Value == right.Value;

    public static bool operator !=(global::Windows.Win32.Foundation.PWSTR left, global::Windows.Win32.Foundation.PWSTR right) => !(left == right);

    public bool Equals(global::Windows.Win32.Foundation.PWSTR other) => this.Value == other.Value;

    public override bool Equals(object? obj) => obj is global::Windows.Win32.Foundation.PWSTR other && this.Equals(other);

    public override int GetHashCode() => unchecked((int)this.Value);

    public override string? ToString() => new global::Windows.Win32.Foundation.PCWSTR(this.Value).ToString();

    public static implicit operator global::Windows.Win32.Foundation.PCWSTR(global::Windows.Win32.Foundation.PWSTR value) => new global::Windows.Win32.Foundation.PCWSTR(value.Value);

    /// <summary>Gets the number of characters up to, but not including the terminating <c>NULL</c> character.</summary>
    /// <value>Returns the length of the string, in characters, up to but not including the terminating <c>NULL</c> character.</value>
    internal int Length => new global::Windows.Win32.Foundation.PCWSTR(this.Value).Length;

    /// <summary>Gets a character span for this instance.</summary>
    /// <returns>A character interface containing all of the characters.</returns>
    internal Span<char> AsSpan() => this.Value != default ? new Span<char>(this.Value, this.Length) : default;

    private string? DebuggerDisplay => this.ToString();
  }
}
