/*
 * A collapsible section whose Title and Paragraph read and write the text of titleLabel and the
 * content of contentView, both defined in the XAML.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralsarex.ZalviDex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccordionView : ContentView
    {
        public AccordionView() => InitializeComponent();

        public string Title
        {
            get => titleLabel.Text;
            set => titleLabel.Text = value;
        }

        public View Paragraph
        {
            get => contentView.Content;
            set => contentView.Content = value;
        }
        /// <summary>
        /// Each tap flips the current visibility, so the content alternates from whatever state the
        /// XAML starts it in.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e) => contentView.IsVisible = !contentView.IsVisible;
    }

}
