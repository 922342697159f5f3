/*
 * Declares the COM-visible enums, a flags enum, internal marker constants and the delegate types
 * of the Logging namespace, with no logic or shared state. Most of the delegates describe
 * callbacks that write, open or handle a named entry over a Stream. One maps a local file name and
 * an in-archive name to an App.Archive ZipStrength, which is why App.Archive is imported.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

using App.Archive;

namespace Logging
{
    [ComVisible(true)]
    public enum Severity
    {
        Trace = 0,
        Debugging = 1,
        Information = 2,
        Notice = 3,
        Caution = 4,
        Failing = 5,
        Fatal = 6,
    } // End Enumeration

    [ComVisible(true)]
    public enum CompressionLevel
    {
        Owner = 0,
        Editor = 1,
        Reader = 2,
        Commenter = 3,
        Guest = 4,
    } // End Enumeration

    [ComVisible(true)]
    public enum OverwriteMode
    {
        First = 0,
        Second = 1,
        Third = 2,
        Fourth = 3,
    } // End Enumeration

    [Flags]
    [ComVisible(true)]
    public enum Permissions
    {
        /// <summary>
        /// Combine members with |: Read | Write is 3 and all four together give 15; test a single
        /// one with &amp; or HasFlag.
        /// </summary>
        None = 0,
        Read = 1,
        Write = 2,
        Execute = 4,
        Delete = 8,
    } // End Enumeration

    [ComVisible(true)]
    public enum Alignment
    {
        /// <summary>
        /// Values are 0, 8 and 12, so a cast such as (Alignment)4 gives an unnamed value.
        /// </summary>
        Left = 0,
        Center = 8,
        Right = 12,
    } // End Enumeration

    [ComVisible(true)]
    public enum EncryptionMethod
    {
        /// <summary>
        /// DefaultChannel and MainChannel are both 0 and compare equal; CompressionMethod below
        /// pairs its first two names the same way.
        /// </summary>
        DefaultChannel = 0,
        MainChannel = 0,
        SideChannel = 1,
        BackChannel = 2,
    } // End Enumeration

    [ComVisible(true)]
    public enum CompressionMethod
    {
        DefaultDirection = 0,
        ForwardDirection = 0,
        BackwardDirection = 1,
        BothDirections = 2,
    } // End Enumeration

    internal enum Kind
    {
        Simple = 0,
        Compound = 1,
    } // End Enumeration

    internal enum Choice
    {
        Unselected = 0,
        Selected = 1,
    } // End Enumeration

    [ComVisible(true)]
    public enum Option
    {
        Disabled = 0,
        Enabled = 1,
    } // End Enumeration

    /// <summary>
    /// 压缩文件中的标记常量
    /// </summary>
    internal static class Signatures
    {
        public const uint HeaderMarkerOne = 808471376u;
        public const uint HeaderMarkerTwo = 101075792u;
        public const uint HeaderMarkerThree = 117853008u;
        public const uint HeaderMarkerFour = 101010256u;
        public const int LocalMarker = 67324752;
        public const int CentralMarker = 134695760;
        /// <summary>
        /// DigestMarker equals CentralMarker, so a value matching one matches the other.
        /// </summary>
        public const int DigestMarker = 134695760;
        public const int EndMarker = 33639248;
        public const int ChunkSizeLow = 192;
        public const int ChunkSizeHigh = 128;
        public const ushort VersionNeededA = 26126;
        public const ushort VersionNeededB = 26127;
        public const ushort VersionNeededC = 26128;
    } // Class

    /// <summary>
    /// EntryWriter and EntryHandler share a signature but are distinct delegate types, so an
    /// instance of one cannot be assigned to the other without wrapping.
    /// </summary>
    [ComVisible(true)]
    public delegate void EntryWriter(string entryName, Stream stream);

    [ComVisible(true)]
    public delegate Stream EntryOpener(string entryName);

    [ComVisible(true)]
    public delegate void EntryHandler(string entryName, Stream stream);

    [ComVisible(true)]
    public delegate ZipStrength NameMapper(string localFileName, string fileNameInArchive);

    [ComVisible(true)]
    public enum EntryState
    {
        Stored = 0,
        Deflated = 1,
        Deflate64 = 2,
        Lzma = 3,
    } // End Enumeration

    [ComVisible(true)]
    public enum ZipPhase
    {
        /// <summary>
        /// Each of the 24 slots has the value of its own number, from 0 to 23.
        /// </summary>
        Slot00 = 0,
        Slot01 = 1,
        Slot02 = 2,
        Slot03 = 3,
        Slot04 = 4,
        Slot05 = 5,
        Slot06 = 6,
        Slot07 = 7,
        Slot08 = 8,
        Slot09 = 9,
        Slot10 = 10,
        Slot11 = 11,
        Slot12 = 12,
        Slot13 = 13,
        Slot14 = 14,
        Slot15 = 15,
        Slot16 = 16,
        Slot17 = 17,
        Slot18 = 18,
        Slot19 = 19,
        Slot20 = 20,
        Slot21 = 21,
        Slot22 = 22,
        Slot23 = 23,
    } // End Enumeration

} // End Namespace
