using FFImageLoading.Forms.Transformations;
using MonkeyCache;
using Newtonsoft.Json;
using Prism.Navigation;
using Sharpnado.Presentation.Forms.Effects;
using Sharpnado.Presentation.Forms.RenderedViews;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using DalriRa.Models;
using DalriRa.Models.BaseClasses;
using DalriRa.Models.Directus;
using DalriRa.Models.Internal;
using DalriRa.Repositories;
using DalriRa.ViewModels;
using DalriRa.Views.BaseClasses;

namespace DalriRa.Views
{
    public partial class MainPage : BasePage
    {


        private ObservableCollection<CategoryGroupModel> _categoryGroupList;
        public  ObservableCollection<CategoryGroupModel> CategoryGroupList
        {
            get => _categoryGroupList;
            set => SetProperty(ref _categoryGroupList, value);
        }
    
    private ObservableCollection<SubCategoryModel> _subCategoryList;
        public ObservableCollection<SubCategoryModel> SubCategoryList
        {
            get => _subCategoryList;
            set => SetProperty(ref _subCategoryList, value);
        }

        private DataTemplate CreateSubCategoryItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var tab = new PancakeView
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    BackgroundColor = Color.White,
                    CornerRadius = new CornerRadius(0),
                    HeightRequest = 30,
                    IsClippedToBounds = true
                };
                // The binding source is the page, not the item, so this path reaches the command
                // on the page's BindingContext; each tab's own BindingContext is its
                // SubCategoryModel.
                tab.SetBinding(TapCommandEffect.TapProperty, new Binding("BindingContext.OnSubCategoryItemTappedCommand", source: this));
                // "." passes the whole tapped SubCategoryModel as the command parameter.
                tab.SetBinding(TapCommandEffect.TapParameterProperty, new Binding("."));
                // Touch feedback, text and underline all bind the same Color, so each tab keeps
                // its own colour throughout.
                tab.SetBinding(ViewEffect.TouchFeedbackColorProperty, new Binding("Color"));

                var nameLabel = new Label
                {
                    FontSize = 14,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                nameLabel.SetBinding(Label.TextColorProperty, new Binding("Color"));
                tab.Content = nameLabel;

                var underline = new BoxView { HeightRequest = 2 };
                underline.SetBinding(BoxView.ColorProperty, new Binding("Color"));

                // Zero spacing keeps the 2-unit underline flush under the tab; the 10-unit right
                // padding separates neighbouring tabs.
                var layout = new StackLayout
                {
                    Padding = new Thickness(0, 0, 10, 0),
                    Spacing = 0
                };
                layout.Children.Add(tab);
                layout.Children.Add(underline);

                // The template wraps the stack in a ViewCell.
                return new ViewCell { View = layout };
            });
        }
    }
}
