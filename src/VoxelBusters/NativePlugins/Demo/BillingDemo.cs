/*
 * Billing demo with no members of its own; all behavior comes from NPDisabledFeatureDemo.
 */
using System;
using VoxelBusters.NativePlugins;
using VoxelBusters.NativePlugins.Internal;
using VoxelBusters.Utility;
using UnityEngine;
using Object = UnityEngine.Object;

namespace VoxelBusters.NativePlugins.Demo
{
	public class BillingDemo : NPDisabledFeatureDemo
	{}
}
