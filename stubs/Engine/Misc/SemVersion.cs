// Stand-in for the semver 2.x NuGet package's SemVersion (the served semver 3 has another API),
// in the global namespace as the migrator uses it: semantic version 2.0.0 parsing (strict, or
// lenient with minor and patch optional), precedence comparison and ToString.
using System;
using System.Globalization;
using System.Text.RegularExpressions;

public sealed class SemVersion : IComparable<SemVersion>, IComparable
{
    private static readonly Regex Pattern = new Regex(
        @"^(?<major>\d+)(?:\.(?<minor>\d+))?(?:\.(?<patch>\d+))?(?:-(?<pre>[0-9A-Za-z\-\.]+))?(?:\+(?<build>[0-9A-Za-z\-\.]+))?$",
        RegexOptions.CultureInvariant | RegexOptions.Singleline);

    public SemVersion(int major, int minor = 0, int patch = 0, string prerelease = "", string build = "")
    {
        if (major < 0 || minor < 0 || patch < 0) throw new ArgumentOutOfRangeException(nameof(major), "Version numbers cannot be negative.");
        Major = major;
        Minor = minor;
        Patch = patch;
        Prerelease = prerelease ?? "";
        Build = build ?? "";
    }

    public int Major { get; }

    public int Minor { get; }

    public int Patch { get; }

    /// <summary>Dot-separated pre-release identifiers ("" for a release).</summary>
    public string Prerelease { get; }

    /// <summary>Dot-separated build metadata ("" for none); ignored by precedence.</summary>
    public string Build { get; }

    /// <summary>
    /// Parses "MAJOR.MINOR.PATCH[-PRERELEASE][+BUILD]". Strict follows semver 2.0.0 exactly (all
    /// three numbers, no leading zeros, no empty identifiers); lenient lets minor and patch be
    /// left out (taken as 0) and does not check leading zeros or empty identifiers. A single
    /// trailing newline is allowed. Throws ArgumentException for text that is no version.
    /// </summary>
    public static SemVersion Parse(string version, bool strict = false)
    {
        if (version == null) throw new ArgumentNullException(nameof(version));
        var text = version.EndsWith("\r\n", StringComparison.Ordinal) ? version.Substring(0, version.Length - 2)
            : version.EndsWith("\n", StringComparison.Ordinal) ? version.Substring(0, version.Length - 1) : version;
        var match = Pattern.Match(text);
        if (!match.Success) throw new ArgumentException($"Invalid version '{version}'.", nameof(version));

        var minorGroup = match.Groups["minor"];
        var patchGroup = match.Groups["patch"];
        var pre = match.Groups["pre"].Value;
        var build = match.Groups["build"].Value;
        if (strict)
        {
            if (!minorGroup.Success || !patchGroup.Success)
                throw new InvalidOperationException($"Invalid version '{version}': strict mode needs major, minor and patch.");
            if (LeadingZero(match.Groups["major"].Value) || LeadingZero(minorGroup.Value) || LeadingZero(patchGroup.Value))
                throw new ArgumentException($"Invalid version '{version}': numbers must not have leading zeros.", nameof(version));
            foreach (var id in pre.Length == 0 ? Array.Empty<string>() : pre.Split('.'))
            {
                if (id.Length == 0 || IsNumeric(id) && LeadingZero(id))
                    throw new ArgumentException($"Invalid version '{version}': bad pre-release identifier '{id}'.", nameof(version));
            }
            foreach (var id in build.Length == 0 ? Array.Empty<string>() : build.Split('.'))
            {
                if (id.Length == 0) throw new ArgumentException($"Invalid version '{version}': empty build identifier.", nameof(version));
            }
        }

        return new SemVersion(
            ParseNumber(match.Groups["major"].Value, version),
            minorGroup.Success ? ParseNumber(minorGroup.Value, version) : 0,
            patchGroup.Success ? ParseNumber(patchGroup.Value, version) : 0,
            pre,
            build);
    }

    private static int ParseNumber(string digits, string version)
    {
        if (!int.TryParse(digits, NumberStyles.None, CultureInfo.InvariantCulture, out var n))
            throw new OverflowException($"Invalid version '{version}': '{digits}' is too large.");
        return n;
    }

    private static bool LeadingZero(string digits) => digits.Length > 1 && digits[0] == '0';

    private static bool IsNumeric(string id)
    {
        foreach (var c in id) if (c < '0' || c > '9') return false;
        return id.Length > 0;
    }

    /// <summary>
    /// Semver precedence: major, minor, patch numerically; a pre-release is lower than the release;
    /// pre-releases compare identifier by identifier (numbers numerically and below text, text in
    /// ASCII order, a shorter list first when all before are equal). Build metadata is ignored.
    /// </summary>
    public int CompareByPrecedence(SemVersion other)
    {
        if (other is null) return 1;
        var r = Major.CompareTo(other.Major);
        if (r != 0) return r;
        r = Minor.CompareTo(other.Minor);
        if (r != 0) return r;
        r = Patch.CompareTo(other.Patch);
        if (r != 0) return r;
        return CompareIdentifiers(Prerelease, other.Prerelease, emptyIsHigher: true);
    }

    /// <summary>Precedence, then build metadata (no build sorts first) so that versions have a total order.</summary>
    public int CompareTo(SemVersion other)
    {
        var r = CompareByPrecedence(other);
        if (r != 0 || other is null) return r;
        return CompareIdentifiers(Build, other.Build, emptyIsHigher: false);
    }

    int IComparable.CompareTo(object obj)
    {
        if (obj is null) return 1;
        if (obj is SemVersion v) return CompareTo(v);
        throw new ArgumentException("Not a SemVersion.", nameof(obj));
    }

    private static int CompareIdentifiers(string a, string b, bool emptyIsHigher)
    {
        var aEmpty = string.IsNullOrEmpty(a);
        var bEmpty = string.IsNullOrEmpty(b);
        if (aEmpty && bEmpty) return 0;
        if (aEmpty) return emptyIsHigher ? 1 : -1;
        if (bEmpty) return emptyIsHigher ? -1 : 1;

        var aParts = a.Split('.');
        var bParts = b.Split('.');
        for (var i = 0; i < Math.Min(aParts.Length, bParts.Length); i++)
        {
            var x = aParts[i];
            var y = bParts[i];
            var xNum = IsNumeric(x);
            var yNum = IsNumeric(y);
            int r;
            if (xNum && yNum)
            {
                var xt = x.TrimStart('0');
                var yt = y.TrimStart('0');
                r = xt.Length != yt.Length ? xt.Length.CompareTo(yt.Length) : string.CompareOrdinal(xt, yt);
            }
            else if (xNum != yNum)
            {
                r = xNum ? -1 : 1;
            }
            else
            {
                r = string.CompareOrdinal(x, y);
            }
            if (r != 0) return Math.Sign(r);
        }
        return aParts.Length.CompareTo(bParts.Length);
    }

    public static bool operator <(SemVersion left, SemVersion right) => Compare(left, right) < 0;

    public static bool operator >(SemVersion left, SemVersion right) => Compare(left, right) > 0;

    public static bool operator <=(SemVersion left, SemVersion right) => Compare(left, right) <= 0;

    public static bool operator >=(SemVersion left, SemVersion right) => Compare(left, right) >= 0;

    private static int Compare(SemVersion left, SemVersion right)
    {
        if (left is null) return right is null ? 0 : -1;
        return left.CompareTo(right);
    }

    public override bool Equals(object obj) => obj is SemVersion v && Major == v.Major && Minor == v.Minor && Patch == v.Patch
        && Prerelease == v.Prerelease && Build == v.Build;

    public override int GetHashCode() => HashCode.Combine(Major, Minor, Patch, Prerelease, Build);

    public override string ToString()
    {
        var s = Major + "." + Minor + "." + Patch;
        if (Prerelease.Length > 0) s += "-" + Prerelease;
        if (Build.Length > 0) s += "+" + Build;
        return s;
    }
}
