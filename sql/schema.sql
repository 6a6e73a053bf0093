-- The company database that ICModule reads, with the year tables under an empty year tag.

-- Calcdiv(amount, quantity): the amount over the quantity, 0 when the quantity is 0
create schema dbo;
create function dbo.Calcdiv(amount numeric, quantity numeric) returns numeric
    language sql immutable as 'select case when quantity = 0 then 0 else amount / quantity end';

-- Vouchers: headers in glmast, inventory lines in ictran
create table glmast (
    brancode int, vochtype varchar(10), vochno varchar(8), vochdate date, refno varchar(30),
    refdate date, remarks varchar(200), prtyname varchar(100), telno varchar(30),
    corrcode varchar(20), footer1 varchar(200), footer2 varchar(200), footer3 varchar(200),
    footer4 varchar(200), footer5 varchar(200), spercode varchar(20), cartamnt numeric,
    collmode varchar(20), cheqno varchar(30), cheqdate date, cheqbank varchar(100),
    collamnt numeric, collcash numeric, collcheq numeric, adjcode varchar(20), adjamnt numeric,
    squoteno varchar(8), sorderno varchar(8), smsno varchar(30), emailid varchar(100),
    projcode varchar(20), projdesc varchar(100), commcode2 varchar(20), commdesc2 varchar(100),
    commamnt2 numeric, commremarks2 varchar(200), plumbcode varchar(20), plumbdesc varchar(100),
    plumbchgs numeric, cardcode varchar(20), carddesc varchar(100), cardchgs numeric,
    cardcd varchar(20), collcard numeric, cardno varchar(30), cardbank varchar(100), iscancel int
);

create table ictran (
    brancode int, vochtype varchar(10), vochno varchar(8), tranno int, locacode varchar(20),
    itemcode varchar(30), pkngunit varchar(20), qty numeric, identifycode varchar(30),
    rate numeric, amount numeric, discpct numeric, discamnt numeric, spdiscpct numeric,
    spdiscamnt numeric, branddiscp numeric, branddisca numeric, netamnt numeric,
    staxpct numeric, staxamnt numeric, commpct numeric, commamnt numeric, costqty numeric,
    costamnt numeric, stcktran int, sign int, iscancel int
);

-- Accounts, customers and sales persons among them
create table glaccts (
    brancode int, acctcode varchar(20), acctdesc varchar(100), accttype varchar(30),
    ctrldetl int, address varchar(200), telno varchar(30), strno varchar(30)
);

-- Items and their lookups
create table icitems (
    brancode int, itemcode varchar(30), itemdesc varchar(100), packsize varchar(20),
    pkngunit varchar(20), wtpunit numeric, brandcode varchar(20)
);
create table icitemrate (brancode int, itemcode varchar(30), currency varchar(10), costrate numeric);
create table icitempict (itemcode varchar(30), itempict bytea);
create table icitemctrl (ctrlcode varchar(20), ctrldesc varchar(100));
create table icitemType (itemtype varchar(30));
create table icitemgroup (itemgroup varchar(30));
create table ICItemBrands (brandcode varchar(20), branddesc varchar(100));
create table ICCate (catecode varchar(20), catedesc varchar(100));

create table OPFeedbacktypes (fbackdesc varchar(100));
create table glprojects (projdesc varchar(100));
