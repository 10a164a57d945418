/*
 * Marker attribute with no data, placed at most once on a field or property.
 */
using System;
namespace ParatiePlusModel.Model;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
public class RecurseBlockAttribute : Attribute
{
}
