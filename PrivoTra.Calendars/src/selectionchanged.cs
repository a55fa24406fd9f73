namespace PrivoTra.Calendars
{
    /// <summary>
    /// This delegate type will be called when the selection changes in Calendar
    /// </summary>
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs args);
}
