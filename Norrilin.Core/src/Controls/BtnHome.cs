/*
 * An empty Button subclass, giving a distinct type that styles can target.
 */
using Xamarin.Forms;


namespace Norrilin.Core.Controls
{
    public class BtnHome : Button
    {
        public BtnHome()
        {
        }
    }
}
