/*
 * Builds a report view whose binding context is an AgendaReportViewModel created from the start
 * date and the fullYear flag. Each construction records an "AgendaReportPage" view through the
 * terms-of-use service.
 */
using System;
using Xamarin.Forms;
using Ralsarex.ZalviDex.ViewModels;
using Ralsarex.ZalviDex.Services;

namespace Ralsarex.ZalviDex
{
    public partial class AgendaReportView : ContentView
    {
        DateTime StartDate { get; set; }
        TermsOfUseService termsOfUseService = new TermsOfUseService();

		public AgendaReportView(DateTime startDate, bool fullYear = false)
        {			
			InitializeComponent();

            StartDate = startDate;
            Model = new AgendaReportViewModel(StartDate, fullYear);

            termsOfUseService.TrackView("AgendaReportPage");
        }

		public AgendaReportViewModel Model {
			// The getter returns null if the binding context is later replaced with anything other
			// than an AgendaReportViewModel.
			get { return BindingContext as AgendaReportViewModel; }
			set { BindingContext = value; }
		}
    }
}
