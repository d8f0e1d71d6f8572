/*
 * Builds and holds the app-wide Autofac container. RegisterCoreDependencies adds the core
 * services, repositories and settings to a ContainerBuilder, and Publish then builds that builder
 * into the static Container, which code such as FileService resolves from. Registrations must be
 * made before Publish, because the built container does not see later changes to the builder. Most
 * services are single instances, so every consumer shares one object and its state, such as the
 * connectivity flags or the SQLite connection.
 */
using Autofac;
using Norrilin.Core.Contracts.Repositories.Locals;
using Norrilin.Core.Contracts.Repositories.Remotes;
using Norrilin.Core.Mock.Repositories.Remotes;
using Norrilin.Core.Repositories.Locals;
using Norrilin.Core.Repositories.Remotes;
using Norrilin.Core.Services;
using Norrilin.Core.Services.Authentication;
using Norrilin.Core.Services.Configurations;
using Norrilin.Core.Services.Contacts;
using Norrilin.Core.Services.Data;
using Norrilin.Core.Services.Documents;
using Norrilin.Core.Services.Legal;
using Norrilin.Core.Services.Products;
using Norrilin.Core.Services.ThermalCalculator;
using Norrilin.Core.Services.Videos;

namespace Norrilin.Core
{
    public static class IoC
    {
        /// <summary>
        /// Null until Publish runs, so anything that resolves through it earlier fails; calling
        /// Publish again replaces it with a new container.
        /// </summary>
        public static IContainer Container;

        public static void Publish(this ContainerBuilder builder)
        {
            Container = builder.Build();
        }

        public static void RegisterCoreDependencies(this ContainerBuilder builder)
        {
            builder.RegisterType<ConnectivityService>().As<IConnectivityService>().SingleInstance();
            builder.RegisterType<NavigationService>().As<INavigationService>().SingleInstance();
            builder.RegisterType<HomeMenuItemService>().As<IHomeMenuItemService>().SingleInstance();
            // Registered without SingleInstance, so the lambda runs on every resolve, but each
            // call returns the same shared UserDialogs.Instance.
            builder.Register(c => Acr.UserDialogs.UserDialogs.Instance).As<Acr.UserDialogs.IUserDialogs>();
            builder.RegisterType<DocumentsService>().As<IDocumentsService>().SingleInstance();
            builder.RegisterType<DocumentsSearchFiltersService>().As<IDocumentsSearchFiltersService>().SingleInstance();
            builder.RegisterType<ProductsDataService>().As<IProductsDataService>().SingleInstance();
            builder.RegisterType<ProductsDocumentsDataService>().As<IProductsDocumentsDataService>().SingleInstance();
            builder.RegisterType<ProductsSearchFiltersService>().As<IProductsSearchFiltersService>().SingleInstance();
            builder.RegisterType<ThermalCalculatorSearchService>().As<IThermalCalculatorSearchService>().SingleInstance();
            builder.RegisterType<ThermalCalculatorFiltersService>().As<IThermalCalculatorFiltersService>().SingleInstance();
            builder.RegisterType<LegalDataService>().As<ILegalDataService>().SingleInstance();
            builder.RegisterType<VideosService>().As<IVideosService>().SingleInstance();
            builder.RegisterType<CalculationService>().As<ICalculationService>().SingleInstance();
            builder.RegisterType<ContactsConfigurationService>().As<IContactsConfigurationService>().SingleInstance();
            builder.RegisterType<ContactsService>().As<IContactsService>().SingleInstance();
            builder.RegisterType<UserDataService>().As<IUserDataService>().SingleInstance();
            builder.RegisterType<ProfileDataService>().As<IProfileDataService>().SingleInstance();
            // A single instance, so every local repository shares one SQLite connection.
            builder.RegisterType<AppSqLiteConnection>().As<IAppSQLiteConnection>().SingleInstance();
            // The open generic is not a single instance, so each resolution creates a new
            // repository for the requested pair of type arguments.
            builder.RegisterGeneric(typeof(BaseLocalRepository<,>)).As(typeof(IBaseLocalRepository<,>));
            // CalculationService and LegalDataService depend on this interface and pass it
            // relative paths such as "Api/legals_list.json" instead of web URLs.
            builder.RegisterType<FileRemoteRepository>().As<IBaseMockRemoteRepository>().SingleInstance();
            builder.RegisterType<BaseRemoteRepository>().As<IBaseRemoteRepository>().SingleInstance();
            builder.RegisterType<BaseAuthenticatedRemoteRepository>().As<IBaseAuthenticatedRemoteRepository>().SingleInstance();
            builder.RegisterType<UserSettings>().As<IUserSettings>().SingleInstance();
            builder.RegisterType<MailDocumentsService>().As<IMailDocumentsService>().SingleInstance();
            builder.RegisterType<AnalyticsDataService>().As<IAnalyticsDataService>().SingleInstance();
            builder.RegisterType<LocalFileService>().As<IFileService>().SingleInstance();
            builder.RegisterType<SQLiteService>().As<ISQLiteService>().SingleInstance();
            builder.RegisterType<WebApiService>().As<IWebApiService>().SingleInstance();
            builder.RegisterType<AuthenticationService>().As<IAuthenticationService>().SingleInstance();
        }
    }
}
