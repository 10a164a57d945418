/*
 * Exposes the application's view models as instance properties that all route through one generic
 * resolver. The resolver keeps a static cache keyed by view-model type, so every locator instance
 * hands out the same objects. Each view model is first requested from the shared service provider
 * and, if none is registered, created with its constructor dependencies supplied by that provider.
 * Cleanup empties the cache so that later reads build fresh instances.
 */
using Microsoft.Extensions.DependencyInjection;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.UI.ViewModel;
using System;
using System.Collections.Concurrent;


namespace ParatiePlus.Util
{


    public class ViewModelLocator
    {
        public static GeographicPointTO geo;

        /// <summary>
        /// Static, so it is shared by every ViewModelLocator instance rather than owned by one.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, object> _vmCache = new();

        /// <summary>
        /// Each view-model type is built once and cached for the app's lifetime, taken from the
        /// container if registered, otherwise constructed with its dependencies injected from it.
        /// </summary>
        private static T ResolveVM<T>() where T : class
        {
            // If two threads ask for a new type at once, the factory can run twice, but only one
            // result is stored and returned to both.
            return (T)_vmCache.GetOrAdd(typeof(T), _ =>
            {
                var sp = ServiceLocator.Provider;

                // GetService returns null for an unregistered type, which sends the call to the
                // construction fallback below.
                var svc = sp.GetService<T>();
                // A registered service is cached like any other, so even a transient registration
                // yields one instance here until Cleanup.
                if (svc != null)
                    return svc;

                // Throws if a constructor parameter cannot be resolved from the provider; nothing
                // is cached in that case.
                return ActivatorUtilities.CreateInstance<T>(sp);
            });
        }

        /// <summary>
        /// Main and MainViewModel share one cache entry and so return the same instance.
        /// </summary>
        public MainViewModel Main => ResolveVM<MainViewModel>();

        public MainViewModel MainViewModel => ResolveVM<MainViewModel>();

        public MenuViewModel MenuViewModel => ResolveVM<MenuViewModel>();

        public ProjectInfoViewModel ProjectInfoViewModel => ResolveVM<ProjectInfoViewModel>();

        public CreditsViewModel CreditsViewModel => ResolveVM<CreditsViewModel>();


        public MapView2Model MapView2Model => ResolveVM<MapView2Model>();

        public DXFImportViewModel DXFImportViewModel => ResolveVM<DXFImportViewModel>();


        public LicenseViewModel LicenseViewModel => ResolveVM<LicenseViewModel>();


        public DrawingViewModel DrawingViewModel => ResolveVM<DrawingViewModel>();


        public QuickToolViewModel QuickToolViewModel => ResolveVM<QuickToolViewModel>();

        /// <summary>
        /// The property name differs from the returned type, so bindings must use the property
        /// name.
        /// </summary>
        public DesignAssumptionToolViewModel DesignAssumptionViewModel => ResolveVM<DesignAssumptionToolViewModel>();

        public DesignSectionPropertyViewModel DesignSectionPropertyViewModel => ResolveVM<DesignSectionPropertyViewModel>();

        public TieBackPropertyViewModel TieBackPropertyViewModel => ResolveVM<TieBackPropertyViewModel>();

        public WalerPropertyViewModel WalerPropertyViewModel => ResolveVM<WalerPropertyViewModel>();

        public TokboAPIkeyViewModel TokboAPIkeyViewModel => ResolveVM<TokboAPIkeyViewModel>();


        public TestViewModel TestViewModel => ResolveVM<TestViewModel>();


        /// <summary>
        /// Bindings must use this exact spelling, which differs from the type name.
        /// </summary>
        public StratigraphyPropertyViewModel StatigraphyPropertyViewModel => ResolveVM<StratigraphyPropertyViewModel>();


        public ModelExplorerViewModel ModelExplorerViewModel => ResolveVM<ModelExplorerViewModel>();


        /// <summary>
        /// Returns the material property view model under a catalog name.
        /// </summary>
        public MaterialPropertyViewModel MaterialCatalogViewModel => ResolveVM<MaterialPropertyViewModel>();


        public WallSectionCatalogViewModel WallSectionCatalogViewModel => ResolveVM<WallSectionCatalogViewModel>();


        public TieBackSectionCatalogViewModel TieBackSectionCatalogViewModel => ResolveVM<TieBackSectionCatalogViewModel>();

        public WalerSectionCatalogViewModel WalerSectionCatalogViewModel => ResolveVM<WalerSectionCatalogViewModel>();

        public AnnularRingSectionCatalogViewModel AnnularRingSectionCatalogViewModel
            => ResolveVM<AnnularRingSectionCatalogViewModel>();

        /// <summary>
        /// Drops the cached instances without disposing them; the next access builds new ones.
        /// </summary>
        public static void Cleanup()
        {
            _vmCache.Clear();
        }

    }
}
