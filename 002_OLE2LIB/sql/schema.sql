-- Tables of the w_dbif web service that formViewBase reads and writes.
create table dbb_favorite (
  user_id varchar(50),
  sid integer
);
create table dbb_accesslog (
  access_date datetime,
  access_user varchar(50),
  access_term varchar(100),
  access_favoriite varchar(100),
  access_group varchar(100),
  access_groups varchar(400),
  access_version varchar(100),
  access_ip varchar(50),
  access_sql varchar(4000),
  access_sqlname varchar(200)
);
