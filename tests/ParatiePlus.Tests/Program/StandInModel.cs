/*
 * Puts a MainModelService, created without running its constructor, into the program's
 * dependency-injection provider, so code asking the locator for IMainModelService gets one holding
 * only the test's project. It works by reflection on the provider's private accessor table. Each
 * entry is keyed by a ServiceIdentifier and holds an accessor whose RealizedService returns the
 * given object. Use and UseService overwrite an entry, RemoveService deletes it, and Restore also
 * clears ApplicationService's static current stage and selection.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using ParatiePlus.Service.Core;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Tests.Program
{
    // The main model service builds a window, so one holding only the test's project stands in for it through the
    // service locator. Restore takes it, the current stage and the selection away again.
    internal static class StandInModel
    {
        /// <summary>
        /// Read once when the class is first used; every method edits this same provider's table.
        /// </summary>
        private static readonly object provider = ServiceLocator.Provider;
        private static readonly IDictionary accessors = (IDictionary)provider.GetType().GetField("_serviceAccessors", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(provider)!;

        public static void Use(Project project)
        {
            // GetUninitializedObject runs no constructor, so _project is the only field given a
            // value and all others keep their defaults.
            var service = (MainModelService)RuntimeHelpers.GetUninitializedObject(typeof(MainModelService));
            typeof(MainModelService).GetField("_project", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(service, project);
            UseService(typeof(IMainModelService), service);
        }

        // Any other service the locator hands out, until RemoveService.
        public static void UseService(Type serviceType, object service)
        {
            var accessor = Activator.CreateInstance(provider.GetType().GetNestedType("ServiceAccessor", BindingFlags.NonPublic)!)!;
            accessor.GetType().GetProperty("RealizedService")!.SetValue(accessor, (Func<object, object>)(_ => service));
            // Indexer assignment replaces any entry already there, so a second Use leaves the
            // later project in place.
            accessors[Key(serviceType)] = accessor;
        }

        public static void RemoveService(Type serviceType) => accessors.Remove(Key(serviceType));

        /// <summary>
        /// Built with the provider's own FromServiceType so that the key equals the one the
        /// provider builds for the same type.
        /// </summary>
        private static object Key(Type serviceType) => provider.GetType().Assembly.GetType("Microsoft.Extensions.DependencyInjection.ServiceLookup.ServiceIdentifier")!
            .GetMethod("FromServiceType")!.Invoke(null, new object[] { serviceType })!;

        public static void Restore()
        {
            RemoveService(typeof(IMainModelService));
            // Both fields are static, so without this the stage a test made current would still be
            // current in later tests.
            typeof(ApplicationService).GetField("_currentStage", BindingFlags.Static | BindingFlags.NonPublic)!.SetValue(null, null);
            typeof(ApplicationService).GetField("_currentSelection", BindingFlags.Static | BindingFlags.NonPublic)!.SetValue(null, null);
        }
    }
}
