/*
 * Builds one Microsoft.Extensions.DependencyInjection container in the static constructor of
 * ServiceLocator and exposes it through static properties. Every service interface is registered
 * against its implementation as a singleton, MainViewModel is a singleton, and six catalog and
 * property view models are transient. The static constructor runs once, before the first use of
 * any static member, so all registration is done before any lookup. Each service property calls
 * GetRequiredService on the shared provider, which creates the implementation on the first request
 * and returns that same instance afterwards. The view models have no property and are reached
 * through Provider.
 */
using Microsoft.Extensions.DependencyInjection;
using ParatiePlus.Service.Core;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.Service.Engine;
using ParatiePlus.UI.View;
using ParatiePlus.UI.ViewModel;
using System;

// *********************************** CONVENTION ****************************************
// The service locator satisfies the following convention on the names of the services it
// locates:
//
// 1.Names of services interfaces have a prefix like I.e. ISynchronizationService.
//
// 2.Names of services implementations are names of the services interfaces without the
//   prefix like I.e. SynchronizationService.
//
// 3.The generic property that returns the service implementations for a service interface
//   is the name of the service interface without the prefix, like I.e. MainModelService.
// **********************************************************************************
using log4net;

namespace ParatiePlus.Util;

/// <summary>
/// Because the class is static, it holds a single container for the whole process, and code
/// anywhere can read a service property without having the container passed to it.
/// </summary>
public static class ServiceLocator
{
    /// <summary>
    /// Assigned once in the static constructor and used here only for the bootstrap debug message.
    /// </summary>
    private static readonly ILog logger;

    /// <summary>
    /// If any step here throws, the runtime wraps the error in a TypeInitializationException. Every
    /// later access to any member of ServiceLocator then throws again, so a failure here disables
    /// all service lookups for the process.
    /// </summary>
    static ServiceLocator()
    {
        // The logger is keyed by this type, so its messages appear under the ServiceLocator logger
        // name in the log4net configuration.
        logger = LogManager.GetLogger(typeof(ServiceLocator));
        // Written before the container exists, so this message marks the moment ServiceLocator is
        // first touched and its static constructor starts.
        logger.Debug("ServiceLocator bootstrap (MS.DI)");

        // The collection only records registrations; no implementation is constructed until a
        // service is requested from the provider built below.
        var services = new ServiceCollection();

        // AddSingleton makes the provider create the implementation on the first request for the
        // interface and return that same object on every later request, so reading
        // MainModelService twice yields the same reference. Constructor parameters of an
        // implementation are filled from these registrations, so an implementation that asks for
        // another registered interface receives that singleton. If the same interface is
        // registered twice, the last registration is the one GetRequiredService returns.
        services.AddSingleton<IMainModelService,                  MainModelService>();
        services.AddSingleton<IApplicationService,                ApplicationService>();
        services.AddSingleton<IActivationService,                 ActivationService>();
        services.AddSingleton<ICloneService,                      CloneService>();
        services.AddSingleton<IWallElementService,                WallElementService>();
        services.AddSingleton<ICombinedWallElementService,        CombinedWallElementService>();
        services.AddSingleton<ITopLineService,                    TopLineService>();
        services.AddSingleton<IWaterLineService,                  WaterLineService>();
        services.AddSingleton<ISurchargesService,                 SurchargesService>();
        services.AddSingleton<IWalerService,                      WalerService>();
        services.AddSingleton<ITieBackService,                    TieBackService>();
        services.AddSingleton<IGeogridService,                    GeogridService>();
        services.AddSingleton<IGeopileService,                    GeopileService>();
        services.AddSingleton<IStrutService,                      StrutService>();
        services.AddSingleton<IRakerService,                      RakerService>();
        services.AddSingleton<ISlabService,                       SlabService>();
        services.AddSingleton<IFixedSupportService,               FixedSupportService>();
        services.AddSingleton<ISpringService,                     SpringService>();
        services.AddSingleton<IMeasureService,                    MeasureService>();
        services.AddSingleton<ILeaderService,                     LeaderService>();
        services.AddSingleton<ISlipRestraintService,              SlipRestraintService>();
        services.AddSingleton<IAnnularRingService,                AnnularRingService>();
        services.AddSingleton<ISoilLayerService,                  SoilLayerService>();
        services.AddSingleton<IFiltrationService,                 FiltrationService>();
        services.AddSingleton<IAnalysisService,                   AnalysisService>();
        services.AddSingleton<IVerificationService,               VerificationService>();
        services.AddSingleton<ISlopeStabilityService,             SlopeStabilityService>();
        services.AddSingleton<ISectionService,                    SectionService>();
        services.AddSingleton<IWellPointService,                  WellPointService>();
        services.AddSingleton<IDesignAssumptionService,           DesignAssumptionService>();
        services.AddSingleton<IPrescribedConditionService,        PrescribedConditionService>();
        services.AddSingleton<ISurfaceSurchargeService,           SurfaceSurchargeService>();
        services.AddSingleton<ISurfaceLineLoadService,            SurfaceLineLoadService>();
        services.AddSingleton<IWallSurchargeService,              WallSurchargeService>();
        services.AddSingleton<IWallLineLoadService,               WallLineLoadService>();
        services.AddSingleton<IFooting3DService,                  Footing3DService>();
        services.AddSingleton<IBuilding3DService,                 Building3DService>();
        services.AddSingleton<IReportService,                     ReportService>();
        services.AddSingleton<IGraphicService,                    GraphicService>();
        services.AddSingleton<ILicenseService,                    LicenseService>();
        services.AddSingleton<ISummaryService,                    SummaryService>();
        services.AddSingleton<IXYplotsService,                    XYplotsService>();
        services.AddSingleton<ISeismicDataService,                SeismicDataService>();
        services.AddSingleton<IGeosyntheticsDataService,          GeosyntheticsDataService>();
        services.AddSingleton<IImageService,                      ImageService>();
        services.AddSingleton<IMapService,                        MapService>();
        services.AddSingleton<IAutoSaveService,                   AutoSaveService>();
        // Registered by its concrete type, so it is resolved with
        // Provider.GetRequiredService<MainViewModel>(). Because it is a singleton, all callers
        // share one main view model.
        services.AddSingleton<MainViewModel                     >();
        // AddTransient makes the provider build a new instance on every request, so two calls to
        // Provider.GetRequiredService<WalerSectionCatalogViewModel>() give two separate objects
        // with fresh state. The singleton services they depend on are still shared.
        services.AddTransient<WalerSectionCatalogViewModel      >();
        services.AddTransient<TokboAPIkeyViewModel              >();
        services.AddTransient<TieBackSectionCatalogViewModel    >();
        services.AddTransient<AnnularRingSectionCatalogViewModel>();
        services.AddTransient<TieBackPropertyViewModel          >();
        services.AddTransient<WalerPropertyViewModel            >();


        // Built after all registrations; anything added to services after this call would not
        // reach the provider. The provider is kept for the life of the process and is not disposed
        // in this class.
        _provider = services.BuildServiceProvider();
    }

    /// <summary>
    /// Although declared below the static constructor, it is readonly and assigned only there, so
    /// every property reads the same provider.
    /// </summary>
    private static readonly IServiceProvider _provider;
    /// <summary>
    /// Gives callers the container itself, for types that have no property below, such as
    /// MainViewModel and the transient view models.
    /// </summary>
    public static IServiceProvider Provider => _provider;

    /// <summary>
    /// Each property resolves on every read instead of caching in a field, but for these singleton
    /// registrations the result is the same instance each time. GetRequiredService throws
    /// InvalidOperationException when the interface has no registration, so a property added
    /// without a matching AddSingleton above fails at its first read, not at compile time.
    /// </summary>
    public static IMainModelService                  MainModelService                  => _provider.GetRequiredService<IMainModelService>();
    public static IApplicationService                ApplicationService                => _provider.GetRequiredService<IApplicationService>();
    public static IActivationService                 ActivationService                 => _provider.GetRequiredService<IActivationService>();
    public static ICloneService                      CloneService                      => _provider.GetRequiredService<ICloneService>();
    public static IWallElementService                WallElementService                => _provider.GetRequiredService<IWallElementService>();
    public static ICombinedWallElementService        CombinedWallElementService        => _provider.GetRequiredService<ICombinedWallElementService>();
    public static ITopLineService                    TopLineService                    => _provider.GetRequiredService<ITopLineService>();
    public static IWaterLineService                  WaterLineService                  => _provider.GetRequiredService<IWaterLineService>();
    public static ISurchargesService                 SurchargesService                 => _provider.GetRequiredService<ISurchargesService>();
    public static IWalerService                      WalerService                      => _provider.GetRequiredService<IWalerService>();
    public static ITieBackService                    TieBackService                    => _provider.GetRequiredService<ITieBackService>();
    public static IGeogridService                    GeogridService                    => _provider.GetRequiredService<IGeogridService>();
    public static IGeopileService                    GeopileService                    => _provider.GetRequiredService<IGeopileService>();
    public static IStrutService                      StrutService                      => _provider.GetRequiredService<IStrutService>();
    public static IRakerService                      RakerService                      => _provider.GetRequiredService<IRakerService>();
    public static ISlabService                       SlabService                       => _provider.GetRequiredService<ISlabService>();
    public static IFixedSupportService               FixedSupportService               => _provider.GetRequiredService<IFixedSupportService>();
    public static ISpringService                     SpringService                     => _provider.GetRequiredService<ISpringService>();
    public static IMeasureService                    MeasureService                    => _provider.GetRequiredService<IMeasureService>();
    public static ILeaderService                     LeaderService                     => _provider.GetRequiredService<ILeaderService>();
    public static ISlipRestraintService              SlipRestraintService              => _provider.GetRequiredService<ISlipRestraintService>();
    public static IAnnularRingService                AnnularRingService                => _provider.GetRequiredService<IAnnularRingService>();
    public static ISoilLayerService                  SoilLayerService                  => _provider.GetRequiredService<ISoilLayerService>();
    public static IFiltrationService                 FiltrationService                 => _provider.GetRequiredService<IFiltrationService>();
    public static IAnalysisService                   AnalysisService                   => _provider.GetRequiredService<IAnalysisService>();
    public static IVerificationService               VerificationService               => _provider.GetRequiredService<IVerificationService>();
    public static ISlopeStabilityService             SlopeStabilityService             => _provider.GetRequiredService<ISlopeStabilityService>();
    public static ISectionService                    SectionService                    => _provider.GetRequiredService<ISectionService>();
    public static IWellPointService                  WellPointService                  => _provider.GetRequiredService<IWellPointService>();
    public static IDesignAssumptionService           DesignAssumptionService           => _provider.GetRequiredService<IDesignAssumptionService>();
    public static IPrescribedConditionService        PrescribedConditionService        => _provider.GetRequiredService<IPrescribedConditionService>();
    public static ISurfaceSurchargeService           SurfaceSurchargeService           => _provider.GetRequiredService<ISurfaceSurchargeService>();
    public static ISurfaceLineLoadService            SurfaceLineLoadService            => _provider.GetRequiredService<ISurfaceLineLoadService>();
    public static IWallSurchargeService              WallSurchargeService              => _provider.GetRequiredService<IWallSurchargeService>();
    public static IWallLineLoadService               WallLineLoadService               => _provider.GetRequiredService<IWallLineLoadService>();
    public static IFooting3DService                  Footing3DService                  => _provider.GetRequiredService<IFooting3DService>();
    public static IBuilding3DService                 Building3DService                 => _provider.GetRequiredService<IBuilding3DService>();
    public static IReportService                     ReportService                     => _provider.GetRequiredService<IReportService>();
    public static IGraphicService                    GraphicService                    => _provider.GetRequiredService<IGraphicService>();
    /// <summary>
    /// The property name differs from the interface name: it resolves the ILicenseService
    /// registration, which is the LicenseService singleton.
    /// </summary>
    public static ILicenseService                    UsbKeyLicenseService              => _provider.GetRequiredService<ILicenseService>();
    public static ISummaryService                    SummaryService                    => _provider.GetRequiredService<ISummaryService>();
    public static IXYplotsService                    XYplotsService                    => _provider.GetRequiredService<IXYplotsService>();
    public static ISeismicDataService                SeismicDataService                => _provider.GetRequiredService<ISeismicDataService>();
    public static IGeosyntheticsDataService          GeosyntheticsDataService          => _provider.GetRequiredService<IGeosyntheticsDataService>();
    public static IImageService                      ImageService                      => _provider.GetRequiredService<IImageService>();
    public static IMapService                        MapService                        => _provider.GetRequiredService<IMapService>();
    /// <summary>
    /// As with the other properties, the first read constructs the implementation, here
    /// AutoSaveService. Any work its constructor does therefore happens at that moment rather than
    /// when the container is built.
    /// </summary>
    public static IAutoSaveService                   AutoSaveService                   => _provider.GetRequiredService<IAutoSaveService>();
}
