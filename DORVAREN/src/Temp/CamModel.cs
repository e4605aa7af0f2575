/*
 * Carries an integer id and two byte arrays, with no behavior.
 */
namespace DORVAREN.Temp
{
    public class CamModel
    {
        public int Id { get; set; }
        public byte[] CamArr;
        public byte[] CamArrThumb;
    }
}
