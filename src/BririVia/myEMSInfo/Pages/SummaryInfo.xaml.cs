using myEMSInfo.Data;
using myEMSInfo.Pages.AdvDirective;
using myEMSInfo.Pages.All_Allergies;
using myEMSInfo.Pages.All_EMS_Information;
using myEMSInfo.Pages.All_Immunizations;
using myEMSInfo.Pages.All_Meds;
using myEMSInfo.Pages.All_PatientCare_Data;
using myEMSInfo.Pages.Insurance;
using myEMSInfo.Pages.Patient_Key_Elements;
using myEMSInfo.Pages.ProvidersCare;
using Microsoft.Maui.Layouts;

namespace myEMSInfo.Pages;

public partial class SummaryInfo : ContentPage
{
    PratientKeyElementsData KeyElements;
    OriginalCTData origData;

    Label PatientName;
    Label WeightLB;
    Label WeightKG;
    Label CurrentAge;
    CollectionView listViewPersonal;
    CollectionView listViewAllergies;
    CollectionView listViewMedications;
    CollectionView listViewPastMedical;
    CollectionView listViewVaccineHistory;
    CollectionView listViewFamMedHistory;
    CollectionView AdvancedDirectiveslistView;

    public SummaryInfo()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        Title = "Summary Info";

        var layout = new VerticalStackLayout { Padding = new Thickness(10) };
        FlexLayout.SetBasis(layout, new FlexBasis(400, false));

        PatientName = new Label
        {
            Margin = new Thickness(10),
            FontSize = 27,
            FontAttributes = FontAttributes.Bold,
            HorizontalTextAlignment = TextAlignment.Center
        };
        layout.Children.Add(PatientName);

        WeightLB = ValueLabel(25);
        WeightKG = ValueLabel(25);

        var weightRow = new HorizontalStackLayout { Margin = new Thickness(5) };
        weightRow.Children.Add(CaptionLabel("Weight:  ", 25));
        weightRow.Children.Add(WeightLB);
        weightRow.Children.Add(CaptionLabel(" Lbs  ", 25));
        weightRow.Children.Add(WeightKG);
        weightRow.Children.Add(CaptionLabel(" Kgs", 25));
        layout.Children.Add(weightRow);

        CurrentAge = ValueLabel(30);

        var ageRow = new HorizontalStackLayout { Margin = new Thickness(5) };
        ageRow.Children.Add(CaptionLabel("Current Age:  ", 30));
        ageRow.Children.Add(CurrentAge);
        layout.Children.Add(ageRow);

        layout.Children.Add(CaptionLabel("Personal Info", 30));
        listViewPersonal = SectionList();
        layout.Children.Add(listViewPersonal);

        layout.Children.Add(CaptionLabel("Allergy Info", 30));
        listViewAllergies = SectionList();
        layout.Children.Add(listViewAllergies);

        layout.Children.Add(CaptionLabel("Medication Info", 30));
        listViewMedications = SectionList();
        layout.Children.Add(listViewMedications);

        layout.Children.Add(CaptionLabel("Past Medical Info", 30));
        listViewPastMedical = SectionList();

        var emptyStack = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };
        emptyStack.Children.Add(new Label
        {
            Text = "No results matched your filter.",
            Margin = new Thickness(10, 25, 10, 10),
            FontAttributes = FontAttributes.Bold,
            FontSize = 18,
            HorizontalOptions = LayoutOptions.Fill,
            HorizontalTextAlignment = TextAlignment.Center
        });
        listViewPastMedical.EmptyView = new ContentView { Content = emptyStack };
        layout.Children.Add(listViewPastMedical);

        layout.Children.Add(CaptionLabel("Immunization Info", 30));
        listViewVaccineHistory = SectionList();
        layout.Children.Add(listViewVaccineHistory);

        layout.Children.Add(CaptionLabel("Family Medical History Info", 30));
        listViewFamMedHistory = SectionList();
        layout.Children.Add(listViewFamMedHistory);

        layout.Children.Add(CaptionLabel("Advanced Directive Info", 30));
        AdvancedDirectiveslistView = SectionList();
        layout.Children.Add(AdvancedDirectiveslistView);

        var scroll = new ScrollView
        {
            Orientation = ScrollOrientation.Vertical,
            Content = layout
        };

        Content = scroll;
    }

    static Label CaptionLabel(string text, double fontSize)
    {
        return new Label
        {
            Text = text,
            FontSize = fontSize,
            VerticalTextAlignment = TextAlignment.Center,
            TextColor = Colors.CornflowerBlue,
            FontAttributes = FontAttributes.Bold
        };
    }

    static Label ValueLabel(double fontSize)
    {
        return new Label
        {
            FontSize = fontSize,
            VerticalTextAlignment = TextAlignment.Center,
            FontAttributes = FontAttributes.Bold
        };
    }

    static CollectionView SectionList()
    {
        var list = new CollectionView();
        list.SetBinding(ItemsView.ItemsSourceProperty, "Items");
        FlexLayout.SetGrow(list, 1);
        return list;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        KeyElements = new PratientKeyElementsData();

        PatientName.Text = Preferences.Get("PatientName","");

        PatientName.VerticalTextAlignment = TextAlignment.Center;

        WeightLB.Text = Preferences.Get("Weight","");
        WeightKG.Text = (double.Parse(Preferences.Get("Weight", "")) * 0.45359237).ToString();

        CurrentAge.Text = Preferences.Get("CurrentAge", "");

        var table = db.GetPatientInfoListAsync();
        var item = table.Result.FirstOrDefault();

        PratientPersonalInfo pInfo = item.ToPratientPersonalInfo();

        table = null;

        PratientPersonalInfo[] peerson = { pInfo };
         
        listViewPersonal.ItemsSource = peerson;

        var table1 = db.GetPatientCareInfoAsync();
        var item1 = table1.Result.FirstOrDefault();

        PatientCareInfo pCInfo = item1.ToPratientCare();

        table1 = null;

        PatientCareInfo[] peerson1 = { pCInfo };

        listViewAllergies.ItemsSource = peerson1;

        var table2 = db.GetPatientIllnessInfoListAsync();
        var item2 = table2.Result.FirstOrDefault();

        PatientIllnessInfo pIInfo = item2.ToPratientIllness();

        table2 = null;

        PatientIllnessInfo[] peerson2 = { pIInfo };

        listViewMedications.ItemsSource = peerson2;

        var table3 = db.GetPatientPastMedicalInfoAsync();
        var item3 = table3.Result.FirstOrDefault();

        PatientPastMedicalInfo pPMInfo = item3.ToPratientPastMedical();

        table3 = null;

        PatientPastMedicalInfo[] peerson3 = { pPMInfo };

        listViewPastMedical.ItemsSource = peerson3;

        var table4 = db.GetPatientVacHXInfoAsync();
        var item4 = table4.Result.FirstOrDefault();

        PatientVaccineInfo pVHXInfo = item4.ToPratientVaccine();

        table4 = null;

        PatientVaccineInfo[] peerson4 = { pVHXInfo };

        listViewVaccineHistory.ItemsSource = peerson4;

        var table5 = db.GetFamMedHXInfoListAsync();
        var item5 = table5.Result.FirstOrDefault();

        PatientFamMedHXInfo pFMHXInfo = item5.ToPratientFamMedHX();

        table5 = null;

        PatientFamMedHXInfo[] peerson5 = { pFMHXInfo };

        listViewFamMedHistory.ItemsSource = peerson5;

        var table6 = db.GetAdvancedDirectiveInfoListAsync();
        var item6 = table6.Result.FirstOrDefault();

        AdvancedDirectiveList = item6.ToAdvDirective();

        table6 = null;

        AdvancedDirectiveslistView.ItemsSource = AdvancedDirectiveList;
    }
}
