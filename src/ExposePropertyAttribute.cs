/*
 * Declares an empty marker attribute that can be applied only to properties.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Property)]
public class ExposePropertyAttribute : Attribute
{

}
