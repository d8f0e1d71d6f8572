/*
 * An empty Button subclass, kept apart by type from Button and BtnHome.
 */
using Xamarin.Forms;


namespace Norrilin.Core.Controls
{
    public class SelectButton : Button
    {
        public SelectButton()
        {
        }



    }
}
