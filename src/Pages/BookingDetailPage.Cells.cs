/*
 * Builds the list cells for the booking detail page in code rather than XAML, using two private
 * static factories that each return a new ViewCell. The detail cell gets all its content through
 * data binding. It reads Title, Description, FormattedString, Success and IsChanged by name from
 * whatever object becomes its BindingContext, so that object must expose those properties. The
 * only shared state is the pair of SVG data URI constants that the two icon images are built from.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using ImageSourceConverter = FFImageLoading.Forms.ImageSourceConverter;
using OBLAVIK.XamarinApp.Model;
using OBLAVIK.XamarinApp.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBLAVIK.XamarinApp.Pages
{
    public partial class BookingDetailPage : ContentPage
    {
        /// <summary>
        /// The icon is embedded as a base64 SVG data URI, so no image file is needed in each
        /// platform project; SvgCachedImage from FFImageLoading renders it.
        /// </summary>
        private const string SuccessIcon = "data:image/svg+xml;base64,PD94bWwgdmVyc2lvbj0iMS4wIiBlbmNvZGluZz0iaXNvLTg4NTktMSI/PjxzdmcgeG1sbnM9Imh0dHA6Ly93d3cudzMub3JnLzIwMDAvc3ZnIiB4bWxuczp4bGluaz0iaHR0cDovL3d3dy53My5vcmcvMTk5OS94bGluayIgdmVyc2lvbj0iMS4xIiBpZD0iQ2FwYV8xIiB4PSIwcHgiIHk9IjBweCIgdmlld0JveD0iMCAwIDM3Mi4wOSAzNzIuMDkiIHN0eWxlPSJlbmFibGUtYmFja2dyb3VuZDpuZXcgMCAwIDM3Mi4wOSAzNzIuMDk7IiB4bWw6c3BhY2U9InByZXNlcnZlIiB3aWR0aD0iNTEycHgiIGhlaWdodD0iNTEycHgiPjxnPjxnPjxwb2x5Z29uIHBvaW50cz0iMzM5LjcxOSwyNy44NTUgMTIwLjkyMiwyODIuNjY2IDI5LjE0MywxOTYuODM4IDAsMjI4LjAwMSAxMjQuMjkzLDM0NC4yMzUgMzcyLjA5LDU1LjY1ICAgIiBmaWxsPSIjNGNhZjUwIi8+PC9nPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48L3N2Zz4=";

        private const string ErrorIcon = "data:image/svg+xml;base64,PD94bWwgdmVyc2lvbj0iMS4wIiBlbmNvZGluZz0iaXNvLTg4NTktMSI/PjxzdmcgeG1sbnM9Imh0dHA6Ly93d3cudzMub3JnLzIwMDAvc3ZnIiB4bWxuczp4bGluaz0iaHR0cDovL3d3dy53My5vcmcvMTk5OS94bGluayIgdmVyc2lvbj0iMS4xIiBpZD0iTGF5ZXJfMSIgeD0iMHB4IiB5PSIwcHgiIHZpZXdCb3g9IjAgMCA1MTIgNTEyIiBzdHlsZT0iZW5hYmxlLWJhY2tncm91bmQ6bmV3IDAgMCA1MTIgNTEyOyIgeG1sOnNwYWNlPSJwcmVzZXJ2ZSIgd2lkdGg9IjUxMnB4IiBoZWlnaHQ9IjUxMnB4Ij48Zz48Zz48cGF0aCBkPSJNNTA3LjQ5NCw0MjYuMDY2TDI4Mi44NjQsNTMuNTM3Yy01LjY3Ny05LjQxNS0xNS44Ny0xNS4xNzItMjYuODY1LTE1LjE3MmMtMTAuOTk1LDAtMjEuMTg4LDUuNzU2LTI2Ljg2NSwxNS4xNzIgICAgTDQuNTA2LDQyNi4wNjZjLTUuODQyLDkuNjg5LTYuMDE1LDIxLjc3NC0wLjQ1MSwzMS42MjVjNS41NjQsOS44NTIsMTYuMDAxLDE1Ljk0NCwyNy4zMTUsMTUuOTQ0aDQ0OS4yNTkgICAgYzExLjMxNCwwLDIxLjc1MS02LjA5MywyNy4zMTUtMTUuOTQ0QzUxMy41MDgsNDQ3LjgzOSw1MTMuMzM2LDQzNS43NTUsNTA3LjQ5NCw0MjYuMDY2eiBNMjU2LjE2NywxNjcuMjI3ICAgIGMxMi45MDEsMCwyMy44MTcsNy4yNzgsMjMuODE3LDIwLjE3OGMwLDM5LjM2My00LjYzMSw5NS45MjktNC42MzEsMTM1LjI5MmMwLDEwLjI1NS0xMS4yNDcsMTQuNTU0LTE5LjE4NiwxNC41NTQgICAgYy0xMC41ODQsMC0xOS41MTYtNC4zLTE5LjUxNi0xNC41NTRjMC0zOS4zNjMtNC42My05NS45MjktNC42My0xMzUuMjkyQzIzMi4wMjEsMTc0LjUwNSwyNDIuNjA1LDE2Ny4yMjcsMjU2LjE2NywxNjcuMjI3eiAgICAgTTI1Ni40OTgsNDExLjAxOGMtMTQuNTU0LDAtMjUuNDcxLTExLjkwOC0yNS40NzEtMjUuNDdjMC0xMy44OTMsMTAuOTE2LTI1LjQ3LDI1LjQ3MS0yNS40N2MxMy41NjIsMCwyNS4xNCwxMS41NzcsMjUuMTQsMjUuNDcgICAgQzI4MS42MzgsMzk5LjExLDI3MC4wNiw0MTEuMDE4LDI1Ni40OTgsNDExLjAxOHoiIGZpbGw9IiNmZGQ4MzUiLz48L2c+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjwvc3ZnPg==";

        /// <summary>
        /// Returns an empty Grid in a one-unit-high cell to act as a divider. The Height only takes
        /// effect when the hosting ListView has uneven rows enabled.
        /// </summary>
        private static ViewCell CreateSeparatorCell()
        {
            return new ViewCell
            {
                Height = 1,
                View = new Grid()
            };
        }

        /// <summary>
        /// Builds a two-line cell with a coloured title above a horizontal row holding the success
        /// icon, the description and the changed icon.
        /// </summary>
        private static ViewCell CreateDetailCell()
        {
            var title = new Label
            {
                TextColor = Color.FromHex("#4A5D97")
            };
            // Binding paths are plain strings, so renaming the model property still compiles but
            // leaves the label empty at runtime.
            title.SetBinding(Label.TextProperty, "Title");

            var successImage = new SvgCachedImage
            {
                WidthRequest = 15,
                HeightRequest = 15,
                Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString(SuccessIcon)
            };
            // Both icons are always created and only hidden, so every row keeps the same structure
            // whether or not the item succeeded or changed.
            successImage.SetBinding(VisualElement.IsVisibleProperty, "Success");

            var description = new Label();
            description.SetBinding(Label.TextProperty, "Description");
            // Both Text and FormattedText are bound, so an item can supply either plain text or
            // styled runs for the same label.
            description.SetBinding(Label.FormattedTextProperty, "FormattedString");

            var changedImage = new SvgCachedImage
            {
                HeightRequest = 15,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString(ErrorIcon)
            };
            changedImage.SetBinding(VisualElement.IsVisibleProperty, "IsChanged");

            var detailRow = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            detailRow.Children.Add(successImage);
            detailRow.Children.Add(description);
            detailRow.Children.Add(changedImage);

            // Zero spacing keeps the title tight against the detail row, and the padding insets
            // the block by 10 horizontally and 3 vertically.
            var content = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(10, 3),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };
            content.Children.Add(title);
            content.Children.Add(detailRow);

            // Each call yields a new, unshared cell, so the method suits use as a DataTemplate
            // factory.
            return new ViewCell
            {
                View = content
            };
        }
    }
}
