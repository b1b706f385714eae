/*
 * Starts the app on the main page and checks that the frame is the root visual and the view model
 * data is loaded. It then opens each game by its button and returns with "New game".
 */
using Xunit;

namespace WelraTor.NumberDrum.Tests
{
    [Collection("Phone")]
    public class MainPageTests
    {
        [Fact]
        public void StartShowsTheMainPageWhoseButtonsOpenEachGame()
        {
            var phone = new Phone();
            phone.Go("/MainPage.xaml");

            Assert.Same(phone.App.RootFrame, phone.App.RootVisual);
            Assert.IsType<MainPage>(phone.Page);
            Assert.True(App.ViewModel.IsDataLoaded);

            phone.Tap("Easy");
            Assert.IsType<EasyGame>(phone.Page);
            phone.Tap("New game");
            phone.Tap("Difficult");
            Assert.IsType<DifficultGame>(phone.Page);
            phone.Tap("New game");
            phone.Tap("Tricky");
            Assert.IsType<TrickyGame>(phone.Page);
            phone.Tap("New game");
            Assert.IsType<MainPage>(phone.Page);
        }
    }
}
