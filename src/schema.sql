-- FPCom's project database: the tables the six calls read and write.
-- gc links a row to its JobList, btid to its title, qdbm to its BQItem Code or MeasureItem2 OrdCode.
CREATE TABLE ConstructProject (id INTEGER PRIMARY KEY AUTOINCREMENT, Code TEXT, Name TEXT, Version TEXT, ConstructVersion TEXT);
CREATE TABLE TenderInfo (id INTEGER PRIMARY KEY AUTOINCREMENT, Tenderer TEXT, Total TEXT, Duration TEXT, Deposit TEXT, QualityPromise TEXT, SuretyKind TEXT, ProjectManager TEXT, BudgeteerNO TEXT);
CREATE TABLE TendereeInfo (id INTEGER PRIMARY KEY AUTOINCREMENT, Tenderee TEXT, TendereeProxy TEXT, BuildUnit TEXT);
CREATE TABLE JobList (id INTEGER PRIMARY KEY AUTOINCREMENT, JobNo TEXT, Name TEXT, Speciality TEXT, gc TEXT);
CREATE TABLE SummaryItem (id INTEGER PRIMARY KEY AUTOINCREMENT, OrdCode TEXT, Name TEXT, CostBase TEXT, CostRate TEXT, Total TEXT, CostKind TEXT, gc TEXT);
CREATE TABLE LawfeeAndTaxItem (id INTEGER PRIMARY KEY AUTOINCREMENT, OrdCode TEXT, Name TEXT, CostBase TEXT, CostRate TEXT, Total TEXT, CostKind TEXT, gc TEXT);
CREATE TABLE BQTitle (id INTEGER PRIMARY KEY AUTOINCREMENT, Code TEXT, Name TEXT, Remark TEXT, gc TEXT, btid TEXT);
CREATE TABLE BQItem (id INTEGER PRIMARY KEY AUTOINCREMENT, Code TEXT, Name TEXT, AttrAndWork TEXT, Unit TEXT, Quantity NUMERIC DEFAULT 0, Rate TEXT, LaborRate TEXT, MaterialRate TEXT, MachineRate TEXT, OverheadRate TEXT, ProfitRate TEXT, RiskRate TEXT, Addup TEXT, MainBQItem YESNO, gc TEXT, btid TEXT);
CREATE TABLE NormItem (id INTEGER PRIMARY KEY AUTOINCREMENT, Code TEXT, Name TEXT, Unit TEXT, Quantity NUMERIC DEFAULT 0, Rate TEXT, Total TEXT, LaborRate TEXT, MaterialRate TEXT, MachineRate TEXT, OverheadRate TEXT, ProfitRate TEXT, RiskRate TEXT, Remark TEXT, gc TEXT, qdbm TEXT);
CREATE TABLE ResUsageItem (id INTEGER PRIMARY KEY AUTOINCREMENT, iResourceID TEXT, iUsage TEXT, gc TEXT, qdbm TEXT);
CREATE TABLE MeasureTitle (id INTEGER PRIMARY KEY AUTOINCREMENT, OrdCode TEXT, Name TEXT, Remark TEXT, gc TEXT, btid TEXT);
CREATE TABLE MeasureItem1 (id INTEGER PRIMARY KEY AUTOINCREMENT, OrdCode TEXT, Name TEXT, CostBase TEXT, CostRate TEXT, Total TEXT, CostKind TEXT, gc TEXT, btid TEXT);
CREATE TABLE MeasureItem2 (id INTEGER PRIMARY KEY AUTOINCREMENT, OrdCode TEXT, Name TEXT, Unit TEXT, Quantity NUMERIC DEFAULT 0, Rate TEXT, Total TEXT, LaborRate TEXT, MaterialRate TEXT, MachineRate TEXT, OverheadRate TEXT, ProfitRate TEXT, RiskRate TEXT, gc TEXT, btid TEXT);
CREATE TABLE OtherTitle (id INTEGER PRIMARY KEY AUTOINCREMENT, OrdCode TEXT, Name TEXT, CostKind TEXT, gc TEXT, btid TEXT);
CREATE TABLE OtherItem (id INTEGER PRIMARY KEY AUTOINCREMENT, OrdCode TEXT, Name TEXT, Total TEXT, gc TEXT, btid TEXT);
CREATE TABLE DayWorkTitle (id INTEGER PRIMARY KEY AUTOINCREMENT, OrdCode TEXT, Name TEXT, gc TEXT, btid TEXT);
CREATE TABLE DayWorkItem (id INTEGER PRIMARY KEY AUTOINCREMENT, OrdCode TEXT, Name TEXT, Unit TEXT, Quantity NUMERIC DEFAULT 0, Rate TEXT, Addup TEXT, gc TEXT, btid TEXT);
CREATE TABLE ExamMaterialItem (id INTEGER PRIMARY KEY AUTOINCREMENT, OrdCode TEXT, Name TEXT, Specification TEXT, Unit TEXT, Quantity NUMERIC DEFAULT 0, Rate TEXT, Addup TEXT, ProducingArea TEXT, Supplier TEXT, Remark TEXT, gc TEXT);
CREATE TABLE ResourceItem (id INTEGER PRIMARY KEY AUTOINCREMENT, ResourceID TEXT, Code TEXT, Name TEXT, Specification TEXT, Unit TEXT, Rate TEXT, Quantity NUMERIC DEFAULT 0, Addup TEXT, CostKind TEXT, MainMaterialFlag YESNO, Remark TEXT, ProducingArea TEXT, Supplier TEXT, Provider TEXT, gc TEXT);
