/*
 * A class-level marker attribute that declares no members or data.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Class)]
public class MultiLine : Attribute
{

}
