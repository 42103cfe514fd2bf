/*
 * Edits a FilterModel of category flags, distance and price range, and hands it back to the
 * previous page. InitializeAsync restores the last saved filter from the MonkeyCache Barrel under
 * CacheKey.Filter. When FilterCommand runs, CreateFilterParameterModel copies the flags and values
 * into a new FilterModel and adds a category id for each set flag. The current Filter is then
 * cached for five days, and the copy is returned as the "filter" navigation parameter.
 */
using MonkeyCache.FileStore;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DalriRa.Extensions;
using DalriRa.Logging;
using DalriRa.Models.NearMe;
using DalriRa.Services.Cache;
using DalriRa.Services.Common;
using DalriRa.Services.Dialog;

namespace DalriRa.ViewModels
{
    public class FilterPageViewModel : ViewModelBase
    {
        /// <summary>
        /// The constructor starts this as a new FilterModel, and it stays that way unless a cached
        /// filter replaces it.
        /// </summary>
        private FilterModel _filter;
        public FilterPageViewModel(
            INavigationService navigationService,
            IDialogService dialogService, 
            IDeviceService deviceService, 
            ILoggingService loggingService
            )
            : base(navigationService, dialogService, deviceService, loggingService)
        {
            Title = "Detaylı Arama";
            Filter = new FilterModel();
        }

        #region Commands

        public DelegateCommand FilterCommand
        {
            get
            {
                return new DelegateCommand(async () =>
                {

                    await ExecuteFilterAsync();
                });
            }
        }

        #endregion

        /// <summary>
        /// Maps category id strings to display names. CreateFilterParameterModel looks up each id
        /// by exact name, so renaming an entry here without changing the matching lookup makes
        /// First throw.
        /// </summary>
        private Dictionary<string, string> Categories => new Dictionary<string, string>
        {
            { "218","Yeme-İçme" },
            { "219","Eğitim-Kurs" },
            { "220","Ürün" },
            { "221","Eğlence" },
            { "222","Turizm" },
            { "223","Çocuk" },
            { "224","Sağlık-Güzellik-Kişisel Bakım" },
            { "225","Diğer" },
            { "226","Profesyonel Hizmetler" },
            { "227","Eğitim" },
        };

        #region Properties

        public FilterModel Filter
        {
            get => _filter;
            set
            {
                if (Equals(_filter, value))
                {
                    return;
                }

                SetProperty(ref _filter, value);
            }
        }

        public override async Task InitializeAsync(INavigationParameters parameters)
        {
            // Only a cached value that passes the IsNullOrEmpty check replaces the default Filter;
            // otherwise the constructor's instance stays bound.
            var savedFilters = Barrel.Current.Get<FilterModel>(CacheKey.Filter);

            if (!savedFilters.IsNullOrEmpty())
            {
                Filter = savedFilters;
            }
        }

        #endregion

        #region Private Methods

        private FilterModel CreateFilterParameterModel()
        {
            // Ids are added in the order of the checks below, not in dictionary order; e.g. Cocuk
            // and Turizm both set give CatIds ["223", "222"].
            var catIds = new List<string>();
            if (Filter.Cocuk)
            {
                catIds.Add(Categories.First(s => s.Value == "Çocuk").Key);
            }
            if (Filter.Diger)
            {
                catIds.Add(Categories.First(s => s.Value == "Diğer").Key);
            }
            if (Filter.EgitimKurs)
            {
                catIds.Add(Categories.First(s => s.Value == "Eğitim-Kurs").Key);
            }
            if (Filter.Eglence)
            {
                catIds.Add(Categories.First(s => s.Value == "Eğlence").Key);
            }
            if (Filter.ProfesyonelHizmetler)
            {
                catIds.Add(Categories.First(s => s.Value == "Profesyonel Hizmetler").Key);
            }
            if (Filter.SaglikGuzellikKisiselBakim)
            {
                catIds.Add(Categories.First(s => s.Value == "Sağlık-Güzellik-Kişisel Bakım").Key);
            }
            if (Filter.Turizm)
            {
                catIds.Add(Categories.First(s => s.Value == "Turizm").Key);
            }
            if (Filter.Urun)
            {
                catIds.Add(Categories.First(s => s.Value == "Ürün").Key);
            }
            if (Filter.YemeIcme)
            {
                catIds.Add(Categories.First(s => s.Value == "Yeme-İçme").Key);
            }

            // A new object is returned, so CatIds is set only on the copy and the bound Filter
            // instance keeps its own CatIds.
            return new FilterModel
            {
                Cocuk = Filter.Cocuk,
                Diger = Filter.Diger,
                Distance = Filter.Distance,
                EgitimKurs = Filter.EgitimKurs,
                Eglence = Filter.Eglence,
                MaxPrice = Filter.MaxPrice,
                MinPrice = Filter.MinPrice,
                ProfesyonelHizmetler = Filter.ProfesyonelHizmetler,
                SaglikGuzellikKisiselBakim = Filter.SaglikGuzellikKisiselBakim,
                Turizm = Filter.Turizm,
                Urun = Filter.Urun,
                YemeIcme = Filter.YemeIcme,
                CatIds = catIds
            };
        }

        private async Task ExecuteFilterAsync()
        {
            FilterModel filtered = CreateFilterParameterModel();
            // The cache gets Filter serialized with ToJson, not the copy with computed CatIds, and
            // the entry expires after five days.
            Barrel.Current.Add(CacheKey.Filter, Filter.ToJson(), TimeSpan.FromDays(5));
            await NavigationService.GoBackAsync(("filter", filtered));
        }

        #endregion
    }
}
