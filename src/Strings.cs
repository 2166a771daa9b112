using System;
using UnityEngine;

/// <summary>
/// Collection of predefined strings.
/// Can also be used for language settings in future.
/// </summary>

public class Strings
{
    //bottom string in MenuScene
    public const string BuildString = "Version 0.1";

    //same buttons for MenuScene and InGameScene
    public const string MusicOn     = "Music ON";
    public const string MusicOff    = "Music OFF";
    public const string AudioOn     = "Audio ON";
    public const string AudioOff    = "Audio OFF";

    //slideshow
    public const string phaseStr1 = "The purpose of the Design is to descripe the content of the game and present a plan for the implementation. You create design document including high concept, genre, story features, rules, flowcharts, schedule, etc...";
    /// <summary>
    /// These are const, so their values are copied into every assembly that uses them, and changing
    /// one needs those assemblies rebuilt.
    /// </summary>
    public const string phaseStr2 = "In the implementation phase the game is actually created. Here you start programming code, make graphics, levels, audio, etc...";
    public const string phaseStr3 = "Quality is important. In the testing phase you find and fix all bugs.";

}
