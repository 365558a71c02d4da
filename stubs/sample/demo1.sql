-- Sample dossier DEMO1 (stand-in data): one year of four periods, a sales journal and a
-- consolidation journal.
INSERT INTO SANY_EPO_INF VALUES ('Demo Fiduciaire SA', '12, rue de la Gare', 'L-1611 Luxembourg', 'LU12345678', '20151234567', 'B123456', 'EUR');
INSERT INTO SANY_EPO_LDT VALUES (2025, 1, '2025-01-01', '2025-03-31'), (2025, 2, '2025-04-01', '2025-06-30'),
                                (2025, 3, '2025-07-01', '2025-09-30'), (2025, 4, '2025-10-01', '2025-12-31');
INSERT INTO COMPTES VALUES ('411000', 'Clients', 'Actif'), ('445710', 'TVA collectee', 'Passif'),
                           ('512000', 'Banque', 'Actif'), ('706000', 'Prestations de services', 'Produit');
INSERT INTO JOURNAUX VALUES ('CONSO', 'Consolidation', 'OD', 1), ('VTE', 'Ventes', 'Ventes', 0);
INSERT INTO ECRITURES VALUES
  ('VTE', 'V001', 2025, 1, '2025-01-15', '411000', 'Facture V001', 1170, 0),
  ('VTE', 'V001', 2025, 1, '2025-01-15', '706000', 'Facture V001', 0, 1000),
  ('VTE', 'V001', 2025, 1, '2025-01-15', '445710', 'Facture V001', 0, 170),
  ('VTE', 'V002', 2025, 2, '2025-04-10', '411000', 'Facture V002', 585, 0),
  ('VTE', 'V002', 2025, 2, '2025-04-10', '706000', 'Facture V002', 0, 500),
  ('VTE', 'V002', 2025, 2, '2025-04-10', '445710', 'Facture V002', 0, 85),
  ('VTE', 'V003', 2025, 3, '2025-07-20', '512000', 'Reglement V001', 1170, 0),
  ('VTE', 'V003', 2025, 3, '2025-07-20', '411000', 'Reglement V001', 0, 1170),
  ('CONSO', 'C001', 2025, 3, '2025-09-30', '706000', 'Elimination interne', 100, 0),
  ('CONSO', 'C001', 2025, 3, '2025-09-30', '411000', 'Elimination interne', 0, 100);
