/*
 * Builds the booking page's bound controls in code.
 */
namespace OBLAVIK.XamarinApp.Pages {
    using FFImageLoading.Svg.Forms;
    using OBLAVIK.XamarinApp.Converters;
    using Xamarin.Forms;

    public partial class BookingDetailPage : ContentPage {

        /// <summary>
        /// Driver and DetailList stay null until this runs.
        /// </summary>
        private void InitializeComponent() {
            var buttonLikeStyle = new Style(typeof(StackLayout));
            buttonLikeStyle.Setters.Add(new Setter { Property = StackLayout.SpacingProperty, Value = 5d });
            buttonLikeStyle.Setters.Add(new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = new Thickness(10d) });
            buttonLikeStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 30d });
            buttonLikeStyle.Setters.Add(new Setter { Property = StackLayout.OrientationProperty, Value = StackOrientation.Horizontal });
            buttonLikeStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#4A5D97") });

            var buttonLikeLabelStyle = new Style(typeof(Label));
            buttonLikeLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.White });
            buttonLikeLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) });
            buttonLikeLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });

            Resources = new ResourceDictionary();
            Resources.Add("ButtonLike", buttonLikeStyle);
            Resources.Add("ButtonLikeLabel", buttonLikeLabelStyle);

            SetBinding(Page.TitleProperty, new Binding("ReservationCode", stringFormat: "Rezervace {0}"));

            var noteColor = Color.FromHex("#FDD835");

            var content = new StackLayout();
            CompressedLayout.SetIsHeadless(content, true);

            // Ride controls
            var rideControls = new StackLayout {
                Padding = new Thickness(5d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            rideControls.SetBinding(VisualElement.IsVisibleProperty, "CanControlRide");

            var callButton = new StackLayout {
                WidthRequest = 60d,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Style = buttonLikeStyle
            };
            callButton.SetBinding(VisualElement.IsVisibleProperty, "IsMyBooking");
            var callTap = new TapGestureRecognizer();
            callTap.SetBinding(TapGestureRecognizer.CommandProperty, "CallCommand");
            callButton.GestureRecognizers.Add(callTap);
            callButton.Children.Add(new SvgCachedImage {
                WidthRequest = 20d,
                HeightRequest = 20d,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("data:image/svg+xml;base64,PD94bWwgdmVyc2lvbj0iMS4wIiBlbmNvZGluZz0iaXNvLTg4NTktMSI/PjwhRE9DVFlQRSBzdmcgUFVCTElDICItLy9XM0MvL0RURCBTVkcgMS4xLy9FTiIgImh0dHA6Ly93d3cudzMub3JnL0dyYXBoaWNzL1NWRy8xLjEvRFREL3N2ZzExLmR0ZCI+PHN2ZyB4bWxucz0iaHR0cDovL3d3dy53My5vcmcvMjAwMC9zdmciIHhtbG5zOnhsaW5rPSJodHRwOi8vd3d3LnczLm9yZy8xOTk5L3hsaW5rIiB2ZXJzaW9uPSIxLjEiIGlkPSJDYXBhXzEiIHg9IjBweCIgeT0iMHB4IiB3aWR0aD0iNTEycHgiIGhlaWdodD0iNTEycHgiIHZpZXdCb3g9IjAgMCAzNDguMDc3IDM0OC4wNzciIHN0eWxlPSJlbmFibGUtYmFja2dyb3VuZDpuZXcgMCAwIDM0OC4wNzcgMzQ4LjA3NzsiIHhtbDpzcGFjZT0icHJlc2VydmUiPjxnPjxnPjxnPjxwYXRoIGQ9Ik0zNDAuMjczLDI3NS4wODNsLTUzLjc1NS01My43NjFjLTEwLjcwNy0xMC42NjQtMjguNDM4LTEwLjM0LTM5LjUxOCwwLjc0NGwtMjcuMDgyLDI3LjA3NiAgICAgYy0xLjcxMS0wLjk0My0zLjQ4Mi0xLjkyOC01LjM0NC0yLjk3M2MtMTcuMTAyLTkuNDc2LTQwLjUwOS0yMi40NjQtNjUuMTQtNDcuMTEzYy0yNC43MDQtMjQuNzAxLTM3LjcwNC00OC4xNDQtNDcuMjA5LTY1LjI1NyAgICAgYy0xLjAwMy0xLjgxMy0xLjk2NC0zLjU2MS0yLjkxMy01LjIyMWwxOC4xNzYtMTguMTQ5bDguOTM2LTguOTQ3YzExLjA5Ny0xMS4xLDExLjQwMy0yOC44MjYsMC43MjEtMzkuNTIxTDczLjM5LDguMTk0ICAgICBDNjIuNzA4LTIuNDg2LDQ0Ljk2OS0yLjE2MiwzMy44NzIsOC45MzhsLTE1LjE1LDE1LjIzN2wwLjQxNCwwLjQxMWMtNS4wOCw2LjQ4Mi05LjMyNSwxMy45NTgtMTIuNDg0LDIyLjAyICAgICBDMy43NCw1NC4yOCwxLjkyNyw2MS42MDMsMS4wOTgsNjguOTQxQy02LDEyNy43ODUsMjAuODksMTgxLjU2NCw5My44NjYsMjU0LjU0MWMxMDAuODc1LDEwMC44NjgsMTgyLjE2Nyw5My4yNDgsMTg1LjY3NCw5Mi44NzYgICAgIGM3LjYzOC0wLjkxMywxNC45NTgtMi43MzgsMjIuMzk3LTUuNjI3YzcuOTkyLTMuMTIyLDE1LjQ2My03LjM2MSwyMS45NDEtMTIuNDNsMC4zMzEsMC4yOTRsMTUuMzQ4LTE1LjAyOSAgICAgQzM1MC42MzEsMzAzLjUyNywzNTAuOTUsMjg1Ljc5NSwzNDAuMjczLDI3NS4wODN6IiBmaWxsPSIjRkZGRkZGIi8+PC9nPjwvZz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PC9zdmc+")
            });
            rideControls.Children.Add(callButton);

            var onWayButton = new StackLayout {
                Padding = new Thickness(20d, 10d),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Style = buttonLikeStyle
            };
            onWayButton.SetBinding(VisualElement.IsVisibleProperty, "ShowOnWay");
            var onWayTap = new TapGestureRecognizer();
            onWayTap.SetBinding(TapGestureRecognizer.CommandProperty, "OnWayCommand");
            onWayButton.GestureRecognizers.Add(onWayTap);
            onWayButton.Children.Add(new SvgCachedImage {
                WidthRequest = 15d,
                HeightRequest = 15d,
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("data:image/svg+xml;base64,PD94bWwgdmVyc2lvbj0iMS4wIiBlbmNvZGluZz0iaXNvLTg4NTktMSI/PjwhRE9DVFlQRSBzdmcgUFVCTElDICItLy9XM0MvL0RURCBTVkcgMS4xLy9FTiIgImh0dHA6Ly93d3cudzMub3JnL0dyYXBoaWNzL1NWRy8xLjEvRFREL3N2ZzExLmR0ZCI+PHN2ZyB4bWxucz0iaHR0cDovL3d3dy53My5vcmcvMjAwMC9zdmciIHhtbG5zOnhsaW5rPSJodHRwOi8vd3d3LnczLm9yZy8xOTk5L3hsaW5rIiB2ZXJzaW9uPSIxLjEiIGlkPSJDYXBhXzEiIHg9IjBweCIgeT0iMHB4IiB3aWR0aD0iNTEycHgiIGhlaWdodD0iNTEycHgiIHZpZXdCb3g9IjAgMCA0NDcuNjQ1IDQ0Ny42NDUiIHN0eWxlPSJlbmFibGUtYmFja2dyb3VuZDpuZXcgMCAwIDQ0Ny42NDUgNDQ3LjY0NTsiIHhtbDpzcGFjZT0icHJlc2VydmUiPjxnPjxwYXRoIGQ9Ik00NDcuNjM5LDI0NC40MDJjMC04LjgwNS0xLjk4OC0xNy4yMTUtNS41NzgtMjQuOTA5Yy0wLjM3LTEuOTU2LTAuNzkzLTMuOTA5LTEuMzIyLTUuODlsLTM4Ljg4NC05Ni4zNjVsLTAuMjYzLTAuODY3ICAgYy0xMy42MDUtNDAuNTA5LTMyLjk2My03OC4wMDEtODIuMDQ5LTc4LjAwMUgxMzEuODY4Yy01MC4yOTYsMC02OC4wNjksMzguNDIxLTgxLjk3Miw3Ny43NzZsLTQwLjY3Myw5Ni42ICAgQzMuMzQzLDIyMi4xNjcsMCwyMzIuOTQ0LDAsMjQ0LjQwMnYyOS45ODZjMCw0LjYzNiwwLjU0OCw5LjE3MSwxLjU5LDEzLjUzOUMwLjU3NywyOTAuNTY2LDAsMjkzLjQxLDAsMjk2LjQwOHY4OS4xODUgICBjMCwxMy4wNzgsMTAuNjAyLDIzLjY4MiwyMy42OCwyMy42ODJoNDkuMTRjMTMuMDcxLDAsMjMuNjczLTEwLjYwNCwyMy42NzMtMjMuNjgydi00NC41OTloMjU3LjQ2djQ0LjU5OSAgIGMwLDEzLjA3OCwxMC42MDQsMjMuNjgyLDIzLjY4MywyMy42ODJoNDYuMzI2YzEzLjA4MywwLDIzLjY4My0xMC42MDQsMjMuNjgzLTIzLjY4MnYtODkuMTk1YzAtMi45ODctMC41ODMtNS44NDQtMS41ODgtOC40NzQgICBjMS4wMzgtNC4zNzUsMS41ODgtOC45MDUsMS41ODgtMTMuNTR2LTI5Ljk4MUg0NDcuNjM5eiBNNzguNzU0LDEyNS44MjFjMTUuNDgzLTQzLjY4MywyNy45MzQtNTcuMDE4LDUzLjExNC01Ny4wMThoMTg3LjY2NCAgIGMyNC45OTUsMCwzOC45MTMsMTQuODczLDUzLjA1Niw1Ni44M2wyOC4zNzUsNTcuNTAyYy05LjI2NS0zLjQzMS0xOS40NjEtNS4zMzUtMzAuMTczLTUuMzM1SDc2Ljg0OSAgIGMtOS42NDUsMC0xOC44NjIsMS41NTEtMjcuMzY2LDQuMzU4TDc4Ljc1NCwxMjUuODIxeiBNMTAzLjEyOSwyODUuNzc2SDUxLjI4MWMtOS4zMzUsMC0xNi45MDYtNy41NzgtMTYuOTA2LTE2LjkxMiAgIGMwLTkuMzM3LDcuNTcxLTE2LjkxLDE2LjkwNi0xNi45MWg1MS44NDhjOS4zMzksMCwxNi45MSw3LjU3MywxNi45MSwxNi45MUMxMjAuMDM5LDI3OC4xOTgsMTEyLjQ2MywyODUuNzc2LDEwMy4xMjksMjg1Ljc3NnogICAgTTI4Ni4yODQsMjgyLjM4OWgtMTIwLjZjLTUuOTEzLDAtMTAuNzA0LTQuNzk0LTEwLjcwNC0xMC43MDRjMC01LjkyMSw0Ljc5MS0xMC43MTMsMTAuNzA0LTEwLjcxM2gxMjAuNiAgIGM1LjkyLDAsMTAuNzEsNC43OTIsMTAuNzEsMTAuNzEzQzI5Ni45OTQsMjc3LjU5NSwyOTIuMjA0LDI4Mi4zODksMjg2LjI4NCwyODIuMzg5eiBNMzk1LjA1MSwyODUuNzc2aC01MS44NDYgICBjLTkuMzQzLDAtMTYuOTEtNy41NzgtMTYuOTEtMTYuOTEyYzAtOS4zMzcsNy41NzMtMTYuOTEsMTYuOTEtMTYuOTFoNTEuODQ2YzkuMzQzLDAsMTYuOTE2LDcuNTczLDE2LjkxNiwxNi45MSAgIEM0MTEuOTY3LDI3OC4xOTgsNDA0LjM5NCwyODUuNzc2LDM5NS4wNTEsMjg1Ljc3NnoiIGZpbGw9IiNGRkZGRkYiLz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PC9zdmc+")
            });
            onWayButton.Children.Add(new Label { Text = "NA CESTĚ", Style = buttonLikeLabelStyle });
            rideControls.Children.Add(onWayButton);

            var inPlaceButton = new StackLayout {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Style = buttonLikeStyle
            };
            inPlaceButton.SetBinding(VisualElement.IsVisibleProperty, "ShowInPlace");
            var inPlaceTap = new TapGestureRecognizer();
            inPlaceTap.SetBinding(TapGestureRecognizer.CommandProperty, "InPlaceCommand");
            inPlaceButton.GestureRecognizers.Add(inPlaceTap);
            inPlaceButton.Children.Add(new Label { Text = "NA MÍSTĚ", Style = buttonLikeLabelStyle });
            rideControls.Children.Add(inPlaceButton);

            var doneButton = new StackLayout {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Style = buttonLikeStyle
            };
            doneButton.SetBinding(VisualElement.IsVisibleProperty, "ShowDone");
            var doneTap = new TapGestureRecognizer();
            doneTap.SetBinding(TapGestureRecognizer.CommandProperty, "DoneCommand");
            doneButton.GestureRecognizers.Add(doneTap);
            doneButton.Children.Add(new SvgCachedImage {
                WidthRequest = 15d,
                HeightRequest = 15d,
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("data:image/svg+xml;base64,PD94bWwgdmVyc2lvbj0iMS4wIiBlbmNvZGluZz0iaXNvLTg4NTktMSI/PjxzdmcgeG1sbnM9Imh0dHA6Ly93d3cudzMub3JnLzIwMDAvc3ZnIiB4bWxuczp4bGluaz0iaHR0cDovL3d3dy53My5vcmcvMTk5OS94bGluayIgdmVyc2lvbj0iMS4xIiB2aWV3Qm94PSIwIDAgMjYgMjYiIGVuYWJsZS1iYWNrZ3JvdW5kPSJuZXcgMCAwIDI2IDI2IiB3aWR0aD0iNTEycHgiIGhlaWdodD0iNTEycHgiPiAgPHBhdGggZD0ibS4zLDE0Yy0wLjItMC4yLTAuMy0wLjUtMC4zLTAuN3MwLjEtMC41IDAuMy0wLjdsMS40LTEuNGMwLjQtMC40IDEtMC40IDEuNCwwbC4xLC4xIDUuNSw1LjljMC4yLDAuMiAwLjUsMC4yIDAuNywwbDEzLjQtMTMuOWgwLjF2LTguODgxNzhlLTE2YzAuNC0wLjQgMS0wLjQgMS40LDBsMS40LDEuNGMwLjQsMC40IDAuNCwxIDAsMS40bDAsMC0xNiwxNi42Yy0wLjIsMC4yLTAuNCwwLjMtMC43LDAuMy0wLjMsMC0wLjUtMC4xLTAuNy0wLjNsLTcuOC04LjQtLjItLjN6IiBmaWxsPSIjRkZGRkZGIi8+PC9zdmc+")
            });
            doneButton.Children.Add(new Label { Text = "ODJETO", Style = buttonLikeLabelStyle });
            rideControls.Children.Add(doneButton);

            var takeButton = new StackLayout {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Style = buttonLikeStyle
            };
            takeButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsMyBooking", converter: new InverseBoolConverter()));
            var takeTap = new TapGestureRecognizer();
            takeTap.SetBinding(TapGestureRecognizer.CommandProperty, "TakeCommand");
            takeButton.GestureRecognizers.Add(takeTap);
            takeButton.Children.Add(new Label { Text = "VZÍT SI JÍZDU", Style = buttonLikeLabelStyle });
            rideControls.Children.Add(takeButton);

            var leaveButton = new StackLayout {
                WidthRequest = 60d,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Style = buttonLikeStyle
            };
            leaveButton.SetBinding(VisualElement.IsVisibleProperty, "ShowLeave");
            var leaveTap = new TapGestureRecognizer();
            leaveTap.SetBinding(TapGestureRecognizer.CommandProperty, "LeaveCommand");
            leaveButton.GestureRecognizers.Add(leaveTap);
            leaveButton.Children.Add(new SvgCachedImage {
                WidthRequest = 20d,
                HeightRequest = 20d,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("data:image/svg+xml;base64,PD94bWwgdmVyc2lvbj0iMS4wIiBlbmNvZGluZz0iaXNvLTg4NTktMSI/PjxzdmcgeG1sbnM9Imh0dHA6Ly93d3cudzMub3JnLzIwMDAvc3ZnIiB4bWxuczp4bGluaz0iaHR0cDovL3d3dy53My5vcmcvMTk5OS94bGluayIgdmVyc2lvbj0iMS4xIiBpZD0iQ2FwYV8xIiB4PSIwcHgiIHk9IjBweCIgdmlld0JveD0iMCAwIDQ3Ljk3MSA0Ny45NzEiIHN0eWxlPSJlbmFibGUtYmFja2dyb3VuZDpuZXcgMCAwIDQ3Ljk3MSA0Ny45NzE7IiB4bWw6c3BhY2U9InByZXNlcnZlIiB3aWR0aD0iNTEycHgiIGhlaWdodD0iNTEycHgiPjxnPjxwYXRoIGQ9Ik0yOC4yMjgsMjMuOTg2TDQ3LjA5Miw1LjEyMmMxLjE3Mi0xLjE3MSwxLjE3Mi0zLjA3MSwwLTQuMjQyYy0xLjE3Mi0xLjE3Mi0zLjA3LTEuMTcyLTQuMjQyLDBMMjMuOTg2LDE5Ljc0NEw1LjEyMSwwLjg4ICAgYy0xLjE3Mi0xLjE3Mi0zLjA3LTEuMTcyLTQuMjQyLDBjLTEuMTcyLDEuMTcxLTEuMTcyLDMuMDcxLDAsNC4yNDJsMTguODY1LDE4Ljg2NEwwLjg3OSw0Mi44NWMtMS4xNzIsMS4xNzEtMS4xNzIsMy4wNzEsMCw0LjI0MiAgIEMxLjQ2NSw0Ny42NzcsMi4yMzMsNDcuOTcsMyw0Ny45N3MxLjUzNS0wLjI5MywyLjEyMS0wLjg3OWwxOC44NjUtMTguODY0TDQyLjg1LDQ3LjA5MWMwLjU4NiwwLjU4NiwxLjM1NCwwLjg3OSwyLjEyMSwwLjg3OSAgIHMxLjUzNS0wLjI5MywyLjEyMS0wLjg3OWMxLjE3Mi0xLjE3MSwxLjE3Mi0zLjA3MSwwLTQuMjQyTDI4LjIyOCwyMy45ODZ6IiBmaWxsPSIjRkZGRkZGIi8+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjwvc3ZnPg==")
            });
            rideControls.Children.Add(leaveButton);

            content.Children.Add(rideControls);

            // Booking details
            var details = new StackLayout();
            details.SetBinding(VisualElement.IsVisibleProperty, "IsMyBooking");

            var driverGrid = new Grid {
                Padding = new Thickness(10d, 5d, 5d, 5d),
                BackgroundColor = noteColor
            };
            driverGrid.SetBinding(VisualElement.IsVisibleProperty, "ShowDriver");
            driverGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50d) });
            driverGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            driverGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            driverGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var driverCaption = new Label {
                Text = "Řidič:",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.Black,
                LineBreakMode = LineBreakMode.CharacterWrap
            };
            Grid.SetRow(driverCaption, 0);
            Grid.SetColumn(driverCaption, 0);
            driverGrid.Children.Add(driverCaption);

            var driverName = new Label {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            Grid.SetRow(driverName, 0);
            Grid.SetColumn(driverName, 1);
            driverName.SetBinding(Label.TextProperty, "DriverSelected.Name");
            driverGrid.Children.Add(driverName);

            var changeDriverButton = new StackLayout {
                HeightRequest = 20d,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Style = buttonLikeStyle
            };
            Grid.SetRow(changeDriverButton, 0);
            Grid.SetColumn(changeDriverButton, 2);
            changeDriverButton.SetBinding(VisualElement.IsVisibleProperty, "ShowChangeDriver");
            var changeDriverTap = new TapGestureRecognizer();
            changeDriverTap.Tapped += Driver_Tapped;
            changeDriverButton.GestureRecognizers.Add(changeDriverTap);
            changeDriverButton.Children.Add(new Label {
                Text = "ZMĚNIT",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                LineBreakMode = LineBreakMode.NoWrap,
                Style = buttonLikeLabelStyle
            });
            driverGrid.Children.Add(changeDriverButton);

            details.Children.Add(driverGrid);

            Driver = new Picker { IsVisible = false };
            Driver.SetBinding(Picker.ItemsSourceProperty, "Drivers");
            Driver.SelectedIndexChanged += Driver_SelectedIndexChanged;
            Driver.SetBinding(Picker.SelectedItemProperty, "DriverSelected");
            details.Children.Add(Driver);

            var noteFrame = new Frame { BackgroundColor = noteColor, HasShadow = true };
            noteFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("Note", converter: new NotEmptyConverter()));
            var noteLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            noteLayout.Children.Add(new SvgCachedImage {
                WidthRequest = 15d,
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("data:image/svg+xml;base64,PD94bWwgdmVyc2lvbj0iMS4wIiBlbmNvZGluZz0iaXNvLTg4NTktMSI/PjxzdmcgdmVyc2lvbj0iMS4xIiBpZD0iTGF5ZXJfMSIgeG1sbnM9Imh0dHA6Ly93d3cudzMub3JnLzIwMDAvc3ZnIiB4bWxuczp4bGluaz0iaHR0cDovL3d3dy53My5vcmcvMTk5OS94bGluayIgeD0iMHB4IiB5PSIwcHgiIHZpZXdCb3g9IjAgMCA1MTEuOTk5IDUxMS45OTkiIHN0eWxlPSJlbmFibGUtYmFja2dyb3VuZDpuZXcgMCAwIDUxMS45OTkgNTExLjk5OTsiIHhtbDpzcGFjZT0icHJlc2VydmUiPjxnPjxnPjxwYXRoIGQ9Ik01MTEuOTk5LDEwMi44NzFjMC03Ljc0My0zLjAxNS0xNS4wMjItOC40OS0yMC40OTZsLTExLjM4Ni0xMS4zODhjLTUuNDc1LTUuNDc1LTEyLjc1NS04LjQ5LTIwLjQ5OC04LjQ5Yy03Ljc0MywwLTE1LjAyMiwzLjAxNS0yMC40OTgsOC40OWwtNTMuNjUzLDUzLjY1M1Y2Ny40NjNjMC01LjYzMi00LjU2Ny0xMC4xOTktMTAuMTk5LTEwLjE5OUgxMC4xOTlDNC41NjYsNTcuMjYzLDAsNjEuODMxLDAsNjcuNDYzdjM3Ny4wNzRjMCw1LjYzMiw0LjU2NiwxMC4xOTksMTAuMTk5LDEwLjE5OWgzNzcuMDc1YzUuNjMyLDAsMTAuMTk5LTQuNTY3LDEwLjE5OS0xMC4xOTlsLTAuMDA0LTIxNS4xMjZsMTA2LjA0LTEwNi4wNDFDNTA4Ljk4NCwxMTcuODk1LDUxMS45OTksMTEwLjYxNCw1MTEuOTk5LDEwMi44NzF6IE0zNzcuMDc1LDQzNC4zMzdIMjAuMzk4Vjc3LjY2M2gzNTYuNjc2djY3LjM3NkwxOTAuMzQ3LDMzMS43NjZjLTEuMTIsMS4xMi0xLjk2MywyLjQ4Ni0yLjQ2NCwzLjk4N2wtMTguOTgsNTYuOTM5Yy0xLjIyMiwzLjY2NS0wLjI2OCw3LjcwNiwyLjQ2NCwxMC40MzdjMS45NDQsMS45NDQsNC41NTEsMi45ODcsNy4yMTQsMi45ODdjMS4wNzksMCwyLjE2Ny0wLjE3MSwzLjIyNC0wLjUyM2w1Ni45MzktMTguOTc5YzEuNTAyLTAuNTAxLDIuODY3LTEuMzQ0LDMuOTg3LTIuNDY0bDEzNC4zNDQtMTM0LjM0NFY0MzQuMzM3eiBNMjMwLjAwOCwzNjguMDI0bC0zNS4zMDQsMTEuNzY3bDExLjc2OC0zNS4zMDRsMjE2LjU2My0yMTYuNTYzbDIzLjUzNiwyMy41MzZMMjMwLjAwOCwzNjguMDI0eiBNNDg5LjA4NSwxMDguOTQ1bC0yOC4wOSwyOC4wOTFsLTExLjc2OC0xMS43NjhMNDM3LjQ2LDExMy41bDI4LjA5MS0yOC4wOTFjMS42MjMtMS42MjMsMy43NzktMi41MTYsNi4wNzQtMi41MTZjMi4yOTUsMCw0LjQ1MSwwLjg5Myw2LjA3NCwyLjUxNWwxMS4zODcsMTEuMzg4YzAsMC4wMDEsMCwwLjAwMSwwLjAwMSwwLjAwMWMxLjYyMiwxLjYyMywyLjUxNSwzLjc3OSwyLjUxNSw2LjA3M0M0OTEuNjAyLDEwNS4xNjYsNDkwLjcwOCwxMDcuMzIzLDQ4OS4wODUsMTA4Ljk0NXoiLz48L2c+PC9nPjxnPjxnPjxwYXRoIGQ9Ik0zMTguMTI1LDEyMS4wMDloLTkuNzI0Yy01LjYzMiwwLTEwLjE5OSw0LjU2Ny0xMC4xOTksMTAuMTk5YzAsNS42MzIsNC41NjYsMTAuMTk5LDEwLjE5OSwxMC4xOTloOS43MjRjNS42MzIsMCwxMC4xOTktNC41NjcsMTAuMTk5LTEwLjE5OUMzMjguMzI1LDEyNS41NzcsMzIzLjc1NywxMjEuMDA5LDMxOC4xMjUsMTIxLjAwOXoiLz48L2c+PC9nPjxnPjxnPjxwYXRoIGQ9Ik0yNjQuMTAzLDEyMS4wMDlINzguMjY3Yy01LjYzMywwLTEwLjE5OSw0LjU2Ny0xMC4xOTksMTAuMTk5YzAsNS42MzIsNC41NjYsMTAuMTk5LDEwLjE5OSwxMC4xOTloMTg1LjgzN2M1LjYzMiwwLDEwLjE5OS00LjU2NywxMC4xOTktMTAuMTk5QzI3NC4zMDIsMTI1LjU3NywyNjkuNzM1LDEyMS4wMDksMjY0LjEwMywxMjEuMDA5eiIvPjwvZz48L2c+PGc+PGc+PHBhdGggZD0iTTI1NC4zNzksMTgwLjQzNEg3OC4yNjdjLTUuNjMzLDAtMTAuMTk5LDQuNTY3LTEwLjE5OSwxMC4xOTljMCw1LjYzMiw0LjU2NiwxMC4xOTksMTAuMTk5LDEwLjE5OWgxNzYuMTEzYzUuNjMyLDAsMTAuMTk5LTQuNTY3LDEwLjE5OS0xMC4xOTlDMjY0LjU3OSwxODUuMDAxLDI2MC4wMTEsMTgwLjQzNCwyNTQuMzc5LDE4MC40MzR6Ii8+PC9nPjwvZz48Zz48Zz48cGF0aCBkPSJNMTkwLjYzMywyMzkuODU5SDc4LjI2N2MtNS42MzMsMC0xMC4xOTksNC41NjctMTAuMTk5LDEwLjE5OWMwLDUuNjMyLDQuNTY2LDEwLjE5OSwxMC4xOTksMTAuMTk5aDExMi4zNjdjNS42MzMsMCwxMC4xOTktNC41NjcsMTAuMTk5LTEwLjE5OUMyMDAuODMzLDI0NC40MjYsMTk2LjI2NiwyMzkuODU5LDE5MC42MzMsMjM5Ljg1OXoiLz48L2c+PC9nPjxnPjxnPjxwYXRoIGQ9Ik0xNDIuMDE0LDI5OC4yMDJINzguMjY3Yy01LjYzMywwLTEwLjE5OSw0LjU2Ny0xMC4xOTksMTAuMTk5YzAsNS42MzIsNC41NjYsMTAuMTk5LDEwLjE5OSwxMC4xOTloNjMuNzQ2YzUuNjMzLDAsMTAuMTk5LTQuNTY3LDEwLjE5OS0xMC4xOTlDMTUyLjIxMiwzMDIuNzY5LDE0Ny42NDcsMjk4LjIwMiwxNDIuMDE0LDI5OC4yMDJ6Ii8+PC9nPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48L3N2Zz4=")
            });
            var noteLabel = new Label { VerticalOptions = LayoutOptions.FillAndExpand, TextColor = Color.Black };
            noteLabel.SetBinding(Label.TextProperty, "Note");
            noteLayout.Children.Add(noteLabel);
            noteFrame.Content = noteLayout;
            details.Children.Add(noteFrame);

            var customerNoteFrame = new Frame { BackgroundColor = noteColor, HasShadow = true };
            customerNoteFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("CustomerNote", converter: new NotEmptyConverter()));
            var customerNoteLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            customerNoteLayout.Children.Add(new SvgCachedImage {
                WidthRequest = 15d,
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("data:image/svg+xml;base64,PD94bWwgdmVyc2lvbj0iMS4wIiBlbmNvZGluZz0iaXNvLTg4NTktMSI/PjxzdmcgdmVyc2lvbj0iMS4xIiBpZD0iTGF5ZXJfMSIgeG1sbnM9Imh0dHA6Ly93d3cudzMub3JnLzIwMDAvc3ZnIiB4bWxuczp4bGluaz0iaHR0cDovL3d3dy53My5vcmcvMTk5OS94bGluayIgeD0iMHB4IiB5PSIwcHgiIHZpZXdCb3g9IjAgMCA1MTEuOTk5IDUxMS45OTkiIHN0eWxlPSJlbmFibGUtYmFja2dyb3VuZDpuZXcgMCAwIDUxMS45OTkgNTExLjk5OTsiIHhtbDpzcGFjZT0icHJlc2VydmUiPjxnPjxnPjxwYXRoIGQ9Ik01MTEuOTk5LDEwMi44NzFjMC03Ljc0My0zLjAxNS0xNS4wMjItOC40OS0yMC40OTZsLTExLjM4Ni0xMS4zODhjLTUuNDc1LTUuNDc1LTEyLjc1NS04LjQ5LTIwLjQ5OC04LjQ5Yy03Ljc0MywwLTE1LjAyMiwzLjAxNS0yMC40OTgsOC40OWwtNTMuNjUzLDUzLjY1M1Y2Ny40NjNjMC01LjYzMi00LjU2Ny0xMC4xOTktMTAuMTk5LTEwLjE5OUgxMC4xOTlDNC41NjYsNTcuMjYzLDAsNjEuODMxLDAsNjcuNDYzdjM3Ny4wNzRjMCw1LjYzMiw0LjU2NiwxMC4xOTksMTAuMTk5LDEwLjE5OWgzNzcuMDc1YzUuNjMyLDAsMTAuMTk5LTQuNTY3LDEwLjE5OS0xMC4xOTlsLTAuMDA0LTIxNS4xMjZsMTA2LjA0LTEwNi4wNDFDNTA4Ljk4NCwxMTcuODk1LDUxMS45OTksMTEwLjYxNCw1MTEuOTk5LDEwMi44NzF6IE0zNzcuMDc1LDQzNC4zMzdIMjAuMzk4Vjc3LjY2M2gzNTYuNjc2djY3LjM3NkwxOTAuMzQ3LDMzMS43NjZjLTEuMTIsMS4xMi0xLjk2MywyLjQ4Ni0yLjQ2NCwzLjk4N2wtMTguOTgsNTYuOTM5Yy0xLjIyMiwzLjY2NS0wLjI2OCw3LjcwNiwyLjQ2NCwxMC40MzdjMS45NDQsMS45NDQsNC41NTEsMi45ODcsNy4yMTQsMi45ODdjMS4wNzksMCwyLjE2Ny0wLjE3MSwzLjIyNC0wLjUyM2w1Ni45MzktMTguOTc5YzEuNTAyLTAuNTAxLDIuODY3LTEuMzQ0LDMuOTg3LTIuNDY0bDEzNC4zNDQtMTM0LjM0NFY0MzQuMzM3eiBNMjMwLjAwOCwzNjguMDI0bC0zNS4zMDQsMTEuNzY3bDExLjc2OC0zNS4zMDRsMjE2LjU2My0yMTYuNTYzbDIzLjUzNiwyMy41MzZMMjMwLjAwOCwzNjguMDI0eiBNNDg5LjA4NSwxMDguOTQ1bC0yOC4wOSwyOC4wOTFsLTExLjc2OC0xMS43NjhMNDM3LjQ2LDExMy41bDI4LjA5MS0yOC4wOTFjMS42MjMtMS42MjMsMy43NzktMi41MTYsNi4wNzQtMi41MTZjMi4yOTUsMCw0LjQ1MSwwLjg5Myw2LjA3NCwyLjUxNWwxMS4zODcsMTEuMzg4YzAsMC4wMDEsMCwwLjAwMSwwLjAwMSwwLjAwMWMxLjYyMiwxLjYyMywyLjUxNSwzLjc3OSwyLjUxNSw2LjA3M0M0OTEuNjAyLDEwNS4xNjYsNDkwLjcwOCwxMDcuMzIzLDQ4OS4wODUsMTA4Ljk0NXoiLz48L2c+PC9nPjxnPjxnPjxwYXRoIGQ9Ik0zMTguMTI1LDEyMS4wMDloLTkuNzI0Yy01LjYzMiwwLTEwLjE5OSw0LjU2Ny0xMC4xOTksMTAuMTk5YzAsNS42MzIsNC41NjYsMTAuMTk5LDEwLjE5OSwxMC4xOTloOS43MjRjNS42MzIsMCwxMC4xOTktNC41NjcsMTAuMTk5LTEwLjE5OUMzMjguMzI1LDEyNS41NzcsMzIzLjc1NywxMjEuMDA5LDMxOC4xMjUsMTIxLjAwOXoiLz48L2c+PC9nPjxnPjxnPjxwYXRoIGQ9Ik0yNjQuMTAzLDEyMS4wMDlINzguMjY3Yy01LjYzMywwLTEwLjE5OSw0LjU2Ny0xMC4xOTksMTAuMTk5YzAsNS42MzIsNC41NjYsMTAuMTk5LDEwLjE5OSwxMC4xOTloMTg1LjgzN2M1LjYzMiwwLDEwLjE5OS00LjU2NywxMC4xOTktMTAuMTk5QzI3NC4zMDIsMTI1LjU3NywyNjkuNzM1LDEyMS4wMDksMjY0LjEwMywxMjEuMDA5eiIvPjwvZz48L2c+PGc+PGc+PHBhdGggZD0iTTI1NC4zNzksMTgwLjQzNEg3OC4yNjdjLTUuNjMzLDAtMTAuMTk5LDQuNTY3LTEwLjE5OSwxMC4xOTljMCw1LjYzMiw0LjU2NiwxMC4xOTksMTAuMTk5LDEwLjE5OWgxNzYuMTEzYzUuNjMyLDAsMTAuMTk5LTQuNTY3LDEwLjE5OS0xMC4xOTlDMjY0LjU3OSwxODUuMDAxLDI2MC4wMTEsMTgwLjQzNCwyNTQuMzc5LDE4MC40MzR6Ii8+PC9nPjwvZz48Zz48Zz48cGF0aCBkPSJNMTkwLjYzMywyMzkuODU5SDc4LjI2N2MtNS42MzMsMC0xMC4xOTksNC41NjctMTAuMTk5LDEwLjE5OWMwLDUuNjMyLDQuNTY2LDEwLjE5OSwxMC4xOTksMTAuMTk5aDExMi4zNjdjNS42MzMsMCwxMC4xOTktNC41NjcsMTAuMTk5LTEwLjE5OUMyMDAuODMzLDI0NC40MjYsMTk2LjI2NiwyMzkuODU5LDE5MC42MzMsMjM5Ljg1OXoiLz48L2c+PC9nPjxnPjxnPjxwYXRoIGQ9Ik0xNDIuMDE0LDI5OC4yMDJINzguMjY3Yy01LjYzMywwLTEwLjE5OSw0LjU2Ny0xMC4xOTksMTAuMTk5YzAsNS42MzIsNC41NjYsMTAuMTk5LDEwLjE5OSwxMC4xOTloNjMuNzQ2YzUuNjMzLDAsMTAuMTk5LTQuNTY3LDEwLjE5OS0xMC4xOTlDMTUyLjIxMiwzMDIuNzY5LDE0Ny42NDcsMjk4LjIwMiwxNDIuMDE0LDI5OC4yMDJ6Ii8+PC9nPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48Zz48L2c+PGc+PC9nPjxnPjwvZz48L3N2Zz4=")
            });
            var customerNoteLabel = new Label { VerticalOptions = LayoutOptions.FillAndExpand, TextColor = Color.Black };
            customerNoteLabel.SetBinding(Label.TextProperty, "CustomerNote");
            customerNoteLayout.Children.Add(customerNoteLabel);
            customerNoteFrame.Content = customerNoteLayout;
            details.Children.Add(customerNoteFrame);

            var sameDayReturnFrame = new Frame { BackgroundColor = noteColor, HasShadow = true };
            sameDayReturnFrame.SetBinding(VisualElement.IsVisibleProperty, "ShowSameDayReturn");
            var sameDayReturnLabel = new Label { TextColor = Color.Black };
            sameDayReturnLabel.SetBinding(Label.TextProperty, new Binding("SameDayReturnWaiting", stringFormat: "Čekání v místě {0} a návrat ve stejný den"));
            sameDayReturnFrame.Content = sameDayReturnLabel;
            details.Children.Add(sameDayReturnFrame);

            var sightsFrame = new Frame { BackgroundColor = noteColor, HasShadow = true };
            sightsFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("Sights", converter: new NotEmptyConverter()));
            var sightsLabel = new Label { TextColor = Color.Black };
            sightsLabel.SetBinding(Label.TextProperty, new Binding("Sights", stringFormat: "Zastávky tam: {0}"));
            sightsFrame.Content = sightsLabel;
            details.Children.Add(sightsFrame);

            var returnSightsFrame = new Frame { BackgroundColor = noteColor, HasShadow = true };
            returnSightsFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("ReturnSights", converter: new NotEmptyConverter()));
            var returnSightsLabel = new Label { TextColor = Color.Black };
            returnSightsLabel.SetBinding(Label.TextProperty, new Binding("ReturnSights", stringFormat: "Zastávky zpět: {0}"));
            returnSightsFrame.Content = returnSightsLabel;
            details.Children.Add(returnSightsFrame);

            content.Children.Add(details);

            // Detail list
            DetailList = new ListView {
                HasUnevenRows = true,
                IsGroupingEnabled = true,
                SeparatorVisibility = SeparatorVisibility.None
            };
            DetailList.ItemTapped += Handle_ItemTapped;
            DetailList.SetBinding(ListView.ItemsSourceProperty, "ListData");

            var groupHeaderLoader = new GroupHeaderTemplateLoader();
            var groupHeaderTemplate = new DataTemplate(groupHeaderLoader.LoadDataTemplate);
            groupHeaderLoader.parentValues = new object[] { groupHeaderTemplate, DetailList, content, this };
            groupHeaderLoader.root = this;
            DetailList.GroupHeaderTemplate = groupHeaderTemplate;

            var itemLoader = new ItemTemplateLoader();
            var itemTemplate = new DataTemplate(itemLoader.LoadDataTemplate);
            itemLoader.parentValues = new object[] { itemTemplate, DetailList, content, this };
            itemLoader.root = this;
            DetailList.ItemTemplate = itemTemplate;

            content.Children.Add(DetailList);

            Content = content;
        }
    }
}
