namespace NorvaTix.HaUDFPublisher.Designer {
    public partial class rptPortraitCustom : DevExpress.XtraReports.UI.XtraReport {
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            Detail = new DevExpress.XtraReports.UI.DetailBand();
            DetailReport = new DevExpress.XtraReports.UI.DetailReportBand();
            Detail1 = new DevExpress.XtraReports.UI.DetailBand();
            xrtblOneWaterQuality = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow50 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell43 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell44 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell45 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow55 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell46 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell47 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell51 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow56 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell52 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell53 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell170 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow57 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell171 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell172 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell173 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow58 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell174 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell175 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell176 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow59 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell177 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell178 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell179 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow60 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell180 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell181 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell182 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow61 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell183 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell184 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell185 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow62 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell186 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell187 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell188 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow63 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell189 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell190 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell191 = new DevExpress.XtraReports.UI.XRTableCell();
            xrtblOneHydraulics = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow8 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell30 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell31 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell32 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow9 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell36 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell37 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell38 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow10 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell48 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell49 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell50 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow11 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell54 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell55 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell19 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow12 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell20 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell61 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell21 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow13 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell22 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell23 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell24 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow14 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell25 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell26 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell27 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow15 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell28 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell29 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell33 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow48 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell34 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell35 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell39 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow49 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell40 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell41 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell42 = new DevExpress.XtraReports.UI.XRTableCell();
            xrtblOneNotes = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow6 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell10 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow7 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell11 = new DevExpress.XtraReports.UI.XRTableCell();
            xrtblOneLogo = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow4 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell9 = new DevExpress.XtraReports.UI.XRTableCell();
            xrPictureBox7 = new DevExpress.XtraReports.UI.XRPictureBox();
            xrtblOneVlvPipe = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow51 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell204 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell205 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow52 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell206 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell207 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow53 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell208 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell209 = new DevExpress.XtraReports.UI.XRTableCell();
            xrtblOneLegend = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow16 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell56 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow17 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell57 = new DevExpress.XtraReports.UI.XRTableCell();
            xrpicOneFlushHyd = new DevExpress.XtraReports.UI.XRPictureBox();
            xrTableCell62 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow18 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell58 = new DevExpress.XtraReports.UI.XRTableCell();
            xrpicOneClsVal = new DevExpress.XtraReports.UI.XRPictureBox();
            xrTableCell63 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow19 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell59 = new DevExpress.XtraReports.UI.XRTableCell();
            xrpicOneOpnVal = new DevExpress.XtraReports.UI.XRPictureBox();
            xrTableCell64 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow20 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell60 = new DevExpress.XtraReports.UI.XRTableCell();
            xrpicOneFlushPipe = new DevExpress.XtraReports.UI.XRPictureBox();
            xrTableCell66 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow21 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell65 = new DevExpress.XtraReports.UI.XRTableCell();
            xrpicFlushingPipe = new DevExpress.XtraReports.UI.XRPictureBox();
            xrTableCell68 = new DevExpress.XtraReports.UI.XRTableCell();
            xrtblOneBasic = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow2 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell1 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell2 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell3 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell4 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow5 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell13 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell14 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell15 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell16 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow3 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell5 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell6 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell7 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell8 = new DevExpress.XtraReports.UI.XRTableCell();
            xrtblOneSeqMap = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow1 = new DevExpress.XtraReports.UI.XRTableRow();
            xrcMap = new DevExpress.XtraReports.UI.XRTableCell();
            xrpicOneMap = new DevExpress.XtraReports.UI.XRPictureBox();
            dsrcUDF = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource(components);
            DetailReport1 = new DevExpress.XtraReports.UI.DetailReportBand();
            Detail2 = new DevExpress.XtraReports.UI.DetailBand();
            xrtblTwoWaterQuality = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow67 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell169 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell103 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell104 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow68 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell107 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell108 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell109 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell113 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell114 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow70 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell115 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell118 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell119 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell125 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell126 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow69 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell127 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell128 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell129 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell135 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell136 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow71 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell137 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell198 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell199 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell200 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell138 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow72 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell139 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell145 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell146 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell147 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell148 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow73 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell149 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell155 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell156 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell157 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell158 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow74 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell212 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell213 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell214 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell215 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell216 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow75 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell159 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell165 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell166 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell167 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell168 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow76 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell222 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell223 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell224 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell225 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell226 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow77 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell232 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell233 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell234 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell235 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell236 = new DevExpress.XtraReports.UI.XRTableCell();
            xrtblTwoLogo = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow30 = new DevExpress.XtraReports.UI.XRTableRow();
            xrtblLogo = new DevExpress.XtraReports.UI.XRTableCell();
            xrPictureBox6 = new DevExpress.XtraReports.UI.XRPictureBox();
            xrtblTwoVlsPipe = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow22 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell12 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell17 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow23 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell69 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell70 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow29 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell84 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell85 = new DevExpress.XtraReports.UI.XRTableCell();
            xrtblTwoNotes = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow24 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell18 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow38 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell67 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTable7 = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow41 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell102 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell105 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell106 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow42 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell110 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell111 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell116 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell112 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell117 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow43 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell120 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell121 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell122 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell123 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell124 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow44 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell130 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell131 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell132 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell133 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell134 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow45 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell140 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell141 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell142 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell143 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell144 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow46 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell150 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell151 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell152 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell153 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell154 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow47 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell160 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell161 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell162 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell163 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell164 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow31 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell86 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell87 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell88 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell89 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell101 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow39 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell201 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell202 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell203 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell210 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell211 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow40 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell217 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell218 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell219 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell220 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell221 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow54 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell227 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell228 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell229 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell230 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell231 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTable6 = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow32 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell90 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow33 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell91 = new DevExpress.XtraReports.UI.XRTableCell();
            xrPictureBox1 = new DevExpress.XtraReports.UI.XRPictureBox();
            xrTableCell92 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow34 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell93 = new DevExpress.XtraReports.UI.XRTableCell();
            xrPictureBox2 = new DevExpress.XtraReports.UI.XRPictureBox();
            xrTableCell94 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow35 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell95 = new DevExpress.XtraReports.UI.XRTableCell();
            xrPictureBox3 = new DevExpress.XtraReports.UI.XRPictureBox();
            xrTableCell96 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow36 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell97 = new DevExpress.XtraReports.UI.XRTableCell();
            xrPictureBox4 = new DevExpress.XtraReports.UI.XRPictureBox();
            xrTableCell98 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow37 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell99 = new DevExpress.XtraReports.UI.XRTableCell();
            xrPictureBox5 = new DevExpress.XtraReports.UI.XRPictureBox();
            xrTableCell100 = new DevExpress.XtraReports.UI.XRTableCell();
            xrtblTwoBasic = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow26 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell72 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell73 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell74 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell75 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow27 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell76 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell77 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell78 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell79 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow28 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell80 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell81 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell82 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell83 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTable4 = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow25 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell71 = new DevExpress.XtraReports.UI.XRTableCell();
            xrpicTwoMap = new DevExpress.XtraReports.UI.XRPictureBox();
            ((System.ComponentModel.ISupportInitialize)(xrtblOneWaterQuality)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrtblOneHydraulics)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrtblOneNotes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrtblOneLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrtblOneVlvPipe)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrtblOneLegend)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrtblOneBasic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrtblOneSeqMap)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(dsrcUDF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrtblTwoWaterQuality)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrtblTwoLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrtblTwoVlsPipe)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrtblTwoNotes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrTable7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrTable6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrtblTwoBasic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrTable4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // TopMargin
            // 
            TopMargin.HeightF = 40F;
            TopMargin.Name = "TopMargin";
            // 
            // BottomMargin
            // 
            BottomMargin.HeightF = 40F;
            BottomMargin.Name = "BottomMargin";
            // 
            // Detail
            // 
            Detail.Expanded = false;
            Detail.HeightF = 70.83334F;
            Detail.Name = "Detail";
            Detail.Visible = false;
            // 
            // DetailReport
            // 
            DetailReport.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { Detail1 });
            DetailReport.DataMember = "OneHydrantInfo";
            DetailReport.DataSource = dsrcUDF;
            DetailReport.Level = 0;
            DetailReport.Name = "DetailReport";
            // 
            // Detail1
            // 
            Detail1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrtblOneWaterQuality, xrtblOneHydraulics, xrtblOneNotes, xrtblOneLogo, xrtblOneVlvPipe, xrtblOneLegend, xrtblOneBasic, xrtblOneSeqMap });
            Detail1.HeightF = 924.1667F;
            Detail1.Name = "Detail1";
            // 
            // xrtblOneWaterQuality
            // 
            xrtblOneWaterQuality.AnchorHorizontal = DevExpress.XtraReports.UI.HorizontalAnchorStyles.Both;
            xrtblOneWaterQuality.AnchorVertical = DevExpress.XtraReports.UI.VerticalAnchorStyles.Both;
            xrtblOneWaterQuality.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrtblOneWaterQuality.LocationFloat = new DevExpress.Utils.PointFloat(319.2086F, 598.1248F);
            xrtblOneWaterQuality.Name = "xrtblOneWaterQuality";
            xrtblOneWaterQuality.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            xrtblOneWaterQuality.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { xrTableRow50, xrTableRow55, xrTableRow56, xrTableRow57, xrTableRow58, xrTableRow59, xrTableRow60, xrTableRow61, xrTableRow62, xrTableRow63 });
            xrtblOneWaterQuality.SizeF = new System.Drawing.SizeF(278.375F, 250F);
            xrtblOneWaterQuality.StylePriority.UseBorders = false;
            xrtblOneWaterQuality.StylePriority.UseTextAlignment = false;
            xrtblOneWaterQuality.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableRow50
            // 
            xrTableRow50.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { xrTableCell43, xrTableCell44, xrTableCell45 });
            xrTableRow50.Name = "xrTableRow50";
            xrTableRow50.Weight = 1D;
            // 
            // xrTableCell43
            // 
            xrTableCell43.CanGrow = false;
            xrTableCell43.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F, DevExpress.Drawing.DXFontStyle.Bold);
            xrTableCell43.Multiline = true;
            xrTableCell43.Name = "xrTableCell43";
            xrTableCell43.RowSpan = 2;
            xrTableCell43.StylePriority.UseFont = false;
            xrTableCell43.Text = "Water Quality";
            xrTableCell43.Weight = 1.1312206114039087D;
            // 
            // xrTableCell44
            // 
            xrTableCell44.CanGrow = false;
            xrTableCell44.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F, DevExpress.Drawing.DXFontStyle.Bold);
            xrTableCell44.Multiline = true;
            xrTableCell44.Name = "xrTableCell44";
            xrTableCell44.RowSpan = 2;
            xrTableCell44.StylePriority.UseFont = false;
            xrTableCell44.Text = "Initial Value";
            xrTableCell44.Weight = 0.7563050440821181D;
            // 
            // xrTableCell45
            // 
            xrTableCell45.CanGrow = false;
            xrTableCell45.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F, DevExpress.Drawing.DXFontStyle.Bold);
            xrTableCell45.Multiline = true;
            xrTableCell45.Name = "xrTableCell45";
            xrTableCell45.RowSpan = 2;
            xrTableCell45.StylePriority.UseFont = false;
            xrTableCell45.Text = "Final Value";
            xrTableCell45.Weight = 0.8006289585694573D;
            // 
            // xrTableRow55
            // 
            xrTableRow55.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { xrTableCell46, xrTableCell47, xrTableCell51 });
            xrTableRow55.Name = "xrTableRow55";
            xrTableRow55.Weight = 1D;
            // 
            // xrTableCell46
            // 
            xrTableCell46.CanGrow = false;
            xrTableCell46.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell46.Multiline = true;
            xrTableCell46.Name = "xrTableCell46";
            xrTableCell46.StylePriority.UseFont = false;
            xrTableCell46.Weight = 1.1312206114039087D;
            // 
            // xrTableCell47
            // 
            xrTableCell47.CanGrow = false;
            xrTableCell47.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell47.Multiline = true;
            xrTableCell47.Name = "xrTableCell47";
            xrTableCell47.StylePriority.UseFont = false;
            xrTableCell47.Weight = 0.7563050440821181D;
            // 
            // xrTableCell51
            // 
            xrTableCell51.CanGrow = false;
            xrTableCell51.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell51.Multiline = true;
            xrTableCell51.Name = "xrTableCell51";
            xrTableCell51.StylePriority.UseFont = false;
            xrTableCell51.Weight = 0.8006289585694573D;
            // 
            // xrTableRow56
            // 
            xrTableRow56.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { xrTableCell52, xrTableCell53, xrTableCell170 });
            xrTableRow56.Name = "xrTableRow56";
            xrTableRow56.Weight = 1D;
            // 
            // xrTableCell52
            // 
            xrTableCell52.CanGrow = false;
            xrTableCell52.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell52.Multiline = true;
            xrTableCell52.Name = "xrTableCell52";
            xrTableCell52.StylePriority.UseFont = false;
            xrTableCell52.Text = "Turbidity";
            xrTableCell52.Weight = 1.1312206114039087D;
            // 
            // xrTableCell53
            // 
            xrTableCell53.CanGrow = false;
            xrTableCell53.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell53.Multiline = true;
            xrTableCell53.Name = "xrTableCell53";
            xrTableCell53.StylePriority.UseFont = false;
            xrTableCell53.Weight = 0.7563050440821181D;
            // 
            // xrTableCell170
            // 
            xrTableCell170.CanGrow = false;
            xrTableCell170.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell170.Multiline = true;
            xrTableCell170.Name = "xrTableCell170";
            xrTableCell170.StylePriority.UseFont = false;
            xrTableCell170.Weight = 0.8006289585694573D;
            // 
            // xrTableRow57
            // 
            xrTableRow57.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { xrTableCell171, xrTableCell172, xrTableCell173 });
            xrTableRow57.Name = "xrTableRow57";
            xrTableRow57.Weight = 1D;
            // 
            // xrTableCell171
            // 
            xrTableCell171.CanGrow = false;
            xrTableCell171.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell171.Multiline = true;
            xrTableCell171.Name = "xrTableCell171";
            xrTableCell171.StylePriority.UseFont = false;
            xrTableCell171.Text = "Disinf. Res.";
            xrTableCell171.Weight = 1.1312206114039087D;
            // 
            // xrTableCell172
            // 
            xrTableCell172.CanGrow = false;
            xrTableCell172.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell172.Multiline = true;
            xrTableCell172.Name = "xrTableCell172";
            xrTableCell172.StylePriority.UseFont = false;
            xrTableCell172.Weight = 0.7563050440821181D;
            // 
            // xrTableCell173
            // 
            xrTableCell173.CanGrow = false;
            xrTableCell173.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell173.Multiline = true;
            xrTableCell173.Name = "xrTableCell173";
            xrTableCell173.StylePriority.UseFont = false;
            xrTableCell173.Weight = 0.8006289585694573D;
            // 
            // xrTableRow58
            // 
            xrTableRow58.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { xrTableCell174, xrTableCell175, xrTableCell176 });
            xrTableRow58.Name = "xrTableRow58";
            xrTableRow58.Weight = 1D;
            // 
            // xrTableCell174
            // 
            xrTableCell174.CanGrow = false;
            xrTableCell174.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell174.Multiline = true;
            xrTableCell174.Name = "xrTableCell174";
            xrTableCell174.StylePriority.UseFont = false;
            xrTableCell174.Text = "pH";
            xrTableCell174.Weight = 1.1312206114039087D;
            // 
            // xrTableCell175
            // 
            xrTableCell175.CanGrow = false;
            xrTableCell175.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell175.Multiline = true;
            xrTableCell175.Name = "xrTableCell175";
            xrTableCell175.StylePriority.UseFont = false;
            xrTableCell175.Weight = 0.7563050440821181D;
            // 
            // xrTableCell176
            // 
            xrTableCell176.CanGrow = false;
            xrTableCell176.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell176.Multiline = true;
            xrTableCell176.Name = "xrTableCell176";
            xrTableCell176.StylePriority.UseFont = false;
            xrTableCell176.Weight = 0.8006289585694573D;
            // 
            // xrTableRow59
            // 
            xrTableRow59.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { xrTableCell177, xrTableCell178, xrTableCell179 });
            xrTableRow59.Name = "xrTableRow59";
            xrTableRow59.Weight = 0.9999996983265075D;
            // 
            // xrTableCell177
            // 
            xrTableCell177.CanGrow = false;
            xrTableCell177.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell177.Multiline = true;
            xrTableCell177.Name = "xrTableCell177";
            xrTableCell177.StylePriority.UseFont = false;
            xrTableCell177.Text = "Iron";
            xrTableCell177.Weight = 1.1312206114039087D;
            // 
            // xrTableCell178
            // 
            xrTableCell178.CanGrow = false;
            xrTableCell178.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell178.Multiline = true;
            xrTableCell178.Name = "xrTableCell178";
            xrTableCell178.StylePriority.UseFont = false;
            xrTableCell178.Weight = 0.7563050440821181D;
            // 
            // xrTableCell179
            // 
            xrTableCell179.CanGrow = false;
            xrTableCell179.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell179.Multiline = true;
            xrTableCell179.Name = "xrTableCell179";
            xrTableCell179.StylePriority.UseFont = false;
            xrTableCell179.Weight = 0.8006289585694573D;
            // 
            // xrTableRow60
            // 
            xrTableRow60.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { xrTableCell180, xrTableCell181, xrTableCell182 });
            xrTableRow60.Name = "xrTableRow60";
            xrTableRow60.Weight = 0.9999996983265074D;
            // 
            // xrTableCell180
            // 
            xrTableCell180.CanGrow = false;
            xrTableCell180.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell180.Multiline = true;
            xrTableCell180.Name = "xrTableCell180";
            xrTableCell180.StylePriority.UseFont = false;
            xrTableCell180.Text = "Odor";
            xrTableCell180.Weight = 1.1312206114039087D;
            // 
            // xrTableCell181
            // 
            xrTableCell181.CanGrow = false;
            xrTableCell181.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell181.Multiline = true;
            xrTableCell181.Name = "xrTableCell181";
            xrTableCell181.StylePriority.UseFont = false;
            xrTableCell181.Weight = 0.7563050440821181D;
            // 
            // xrTableCell182
            // 
            xrTableCell182.CanGrow = false;
            xrTableCell182.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell182.Multiline = true;
            xrTableCell182.Name = "xrTableCell182";
            xrTableCell182.StylePriority.UseFont = false;
            xrTableCell182.Weight = 0.8006289585694573D;
            // 
            // xrTableRow61
            // 
            xrTableRow61.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { xrTableCell183, xrTableCell184, xrTableCell185 });
            xrTableRow61.Name = "xrTableRow61";
            xrTableRow61.Weight = 0.9999998509143542D;
            // 
            // xrTableCell183
            // 
            xrTableCell183.CanGrow = false;
            xrTableCell183.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell183.Multiline = true;
            xrTableCell183.Name = "xrTableCell183";
            xrTableCell183.StylePriority.UseFont = false;
            xrTableCell183.Text = "HPC";
            xrTableCell183.Weight = 1.1312206114039087D;
            // 
            // xrTableCell184
            // 
            xrTableCell184.CanGrow = false;
            xrTableCell184.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell184.Multiline = true;
            xrTableCell184.Name = "xrTableCell184";
            xrTableCell184.StylePriority.UseFont = false;
            xrTableCell184.Weight = 0.7563050440821181D;
            // 
            // xrTableCell185
            // 
            xrTableCell185.CanGrow = false;
            xrTableCell185.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell185.Multiline = true;
            xrTableCell185.Name = "xrTableCell185";
            xrTableCell185.StylePriority.UseFont = false;
            xrTableCell185.Weight = 0.8006289585694573D;
            // 
            // xrTableRow62
            // 
            xrTableRow62.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { xrTableCell186, xrTableCell187, xrTableCell188 });
            xrTableRow62.Name = "xrTableRow62";
            xrTableRow62.Weight = 0.999999850914354D;
            // 
            // xrTableCell186
            // 
            xrTableCell186.CanGrow = false;
            xrTableCell186.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell186.Multiline = true;
            xrTableCell186.Name = "xrTableCell186";
            xrTableCell186.StylePriority.UseFont = false;
            xrTableCell186.Text = "Color";
            xrTableCell186.Weight = 1.1312206114039087D;
            // 
            // xrTableCell187
            // 
            xrTableCell187.CanGrow = false;
            xrTableCell187.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell187.Multiline = true;
            xrTableCell187.Name = "xrTableCell187";
            xrTableCell187.StylePriority.UseFont = false;
            xrTableCell187.Weight = 0.7563050440821181D;
            // 
            // xrTableCell188
            // 
            xrTableCell188.CanGrow = false;
            xrTableCell188.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell188.Multiline = true;
            xrTableCell188.Name = "xrTableCell188";
            xrTableCell188.StylePriority.UseFont = false;
            xrTableCell188.Weight = 0.8006289585694573D;
            // 
            // xrTableRow63
            // 
            xrTableRow63.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { xrTableCell189, xrTableCell190, xrTableCell191 });
            xrTableRow63.Name = "xrTableRow63";
            xrTableRow63.Weight = 0.9999992405629672D;
            // 
            // xrTableCell189
            // 
            xrTableCell189.CanGrow = false;
            xrTableCell189.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell189.Multiline = true;
            xrTableCell189.Name = "xrTableCell189";
            xrTableCell189.StylePriority.UseFont = false;
            xrTableCell189.Text = "Other";
            xrTableCell189.Weight = 1.1312206114039087D;
            // 
            // xrTableCell190
            // 
            xrTableCell190.CanGrow = false;
            xrTableCell190.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell190.Multiline = true;
            xrTableCell190.Name = "xrTableCell190";
            xrTableCell190.StylePriority.UseFont = false;
            xrTableCell190.Weight = 0.7563050440821181D;
            // 
            // xrTableCell191
            // 
            xrTableCell191.CanGrow = false;
            xrTableCell191.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell191.Multiline = true;
            xrTableCell191.Name = "xrTableCell191";
            xrTableCell191.StylePriority.UseFont = false;
            xrTableCell191.Weight = 0.8006289585694573D;
            // 
            // xrtblOneHydraulics
            // 
            xrtblOneHydraulics.AnchorHorizontal = DevExpress.XtraReports.UI.HorizontalAnchorStyles.Both;
            xrtblOneHydraulics.AnchorVertical = DevExpress.XtraReports.UI.VerticalAnchorStyles.Both;
            xrtblOneHydraulics.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrtblOneHydraulics.LocationFloat = new DevExpress.Utils.PointFloat(20.45848F, 598.1248F);
            xrtblOneHydraulics.Name = "xrtblOneHydraulics";
            xrtblOneHydraulics.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            xrtblOneHydraulics.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { xrTableRow8, xrTableRow9, xrTableRow10, xrTableRow11, xrTableRow12, xrTableRow13, xrTableRow14, xrTableRow15, xrTableRow48, xrTableRow49 });
            xrtblOneHydraulics.SizeF = new System.Drawing.SizeF(298.7502F, 250F);
            xrtblOneHydraulics.StylePriority.UseBorders = false;
            xrtblOneHydraulics.StylePriority.UseTextAlignment = false;
            xrtblOneHydraulics.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableRow8
            // 
            xrTableRow8.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { xrTableCell30, xrTableCell31, xrTableCell32 });
            xrTableRow8.Name = "xrTableRow8";
            xrTableRow8.Weight = 1D;
            // 
            // xrTableCell30
            // 
            xrTableCell30.CanGrow = false;
            xrTableCell30.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F, DevExpress.Drawing.DXFontStyle.Bold);
            xrTableCell30.Multiline = true;
            xrTableCell30.Name = "xrTableCell30";
            xrTableCell30.StylePriority.UseFont = false;
            xrTableCell30.Text = "Hydraulics";
            xrTableCell30.Weight = 1.1312206114039087D;
            // 
            // xrTableCell31
            // 
            xrTableCell31.CanGrow = false;
            xrTableCell31.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F, DevExpress.Drawing.DXFontStyle.Bold);
            xrTableCell31.Multiline = true;
            xrTableCell31.Name = "xrTableCell31";
            xrTableCell31.StylePriority.UseFont = false;
            xrTableCell31.Text = "Model";
            xrTableCell31.Weight = 0.7563050440821181D;
            // 
            // xrTableCell32
            // 
            xrTableCell32.CanGrow = false;
            xrTableCell32.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F, DevExpress.Drawing.DXFontStyle.Bold);
            xrTableCell32.Multiline = true;
            xrTableCell32.Name = "xrTableCell32";
            xrTableCell32.StylePriority.UseFont = false;
            xrTableCell32.Text = "Field";
            xrTableCell32.Weight = 0.8006289585694573D;
            // 
            // xrTableRow9
            // 
            xrTableRow9.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { xrTableCell36, xrTableCell37, xrTableCell38 });
            xrTableRow9.Name = "xrTableRow9";
            xrTableRow9.Weight = 1D;
            // 
            // xrTableCell36
            // 
            xrTableCell36.CanGrow = false;
            xrTableCell36.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            xrTableCell36.Multiline = true;
            InitializeComponentPart2();
            InitializeComponentPart3();
            InitializeComponentPart4();
            InitializeComponentPart5();
        }
    }
}
