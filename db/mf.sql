create table exchanges (exch_code int, exch_name text);
create table schemes (scheme_code text, amc_code text, amc_name text, scheme_name text, nav numeric, nav_date date);
create table scheme_swp (scheme_code text, frequency text, min_amount numeric, min_installments int);
create table holdings (exch_code int, client_id text, group_id text, scheme_code text, amc_code text, folio_no text, units numeric);
create table orders (seq_no serial, trans_type text, client_id text, group_id text, exch_code int, scheme_code text, amc_code text, folio_no text,
    amount numeric, frequency text, installments int, remaining_dues int, start_date date, swp_option text, last_update timestamp default now());

insert into exchanges values (1, 'BSE'), (2, 'NSE');
insert into schemes values ('S1', 'A1', 'Alpha Mutual Fund', 'Alpha Equity Fund', 45.67, '2026-12-11');
insert into scheme_swp values ('S1', 'Monthly', 1000, 6), ('S1', 'Quarterly', 3000, 4);
insert into holdings values (1, 'C1', 'G1', 'S1', 'A1', 'F11', 250.5), (1, 'C1', 'G1', 'S1', 'A1', 'F12', 80), (2, 'C2', 'G2', 'S1', 'A1', 'F21', 120);
insert into orders values (default, 'SWP', 'C1', 'G1', 1, 'S1', 'A1', 'F11', 2500, 'Quarterly', 8, 7, '2027-01-05', 'A'),
    (default, 'SWP', 'C2', 'G2', 2, 'S1', 'A1', 'F21', 1500, 'Monthly', 12, 11, '2027-02-01', 'F');
