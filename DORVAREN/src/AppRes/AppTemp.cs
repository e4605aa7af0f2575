namespace DORVAREN.AppRes
{
    /// <summary>
    /// The signed-in user's details for this run of the app.
    /// </summary>
    public static class AppTemp
    {
        public static string UserId, User, FirstName, LastName, Email, Password, Country;
    }
}
