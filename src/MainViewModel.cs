namespace WelraTor.NumberDrum
{
    /// <summary>
    /// The view model that App.ViewModel shares with every page. No page binds to any data of it, so
    /// it only tells whether LoadData has run.
    /// </summary>
    public class MainViewModel
    {
        public bool IsDataLoaded { get; private set; }

        /// <summary>
        /// Loads the view model's data and marks it loaded.
        /// </summary>
        public void LoadData()
        {
            this.IsDataLoaded = true;
        }
    }
}
