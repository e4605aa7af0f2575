namespace DORVAREN.Interface
{
    /// <summary>
    /// The post form, which shows a staged photo when asked.
    /// </summary>
    public interface IaddPost
    {
        void GetRender();
    }
}
