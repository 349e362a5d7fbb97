namespace prefabs
{
    /// <summary>
    /// Overlay holding the shop pages as children, each keyed by its tag; one is shown at a time.
    /// </summary>
    public class Shop : Build
    {
        /// <summary>
        /// The page builds its items each time it is shown, so they follow the current offer.
        /// </summary>
        public new void ShowPage(string pageTag)
        {
            base.ShowPage(pageTag);
            _pages[pageTag].GetComponent<AShopPage>().Init();
        }
    }
}
