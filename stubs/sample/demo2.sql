-- Sample dossier DEMO2 (stand-in data).
INSERT INTO SANY_EPO_INF VALUES ('Exemple Sarl', '3, place d''Armes', 'L-1136 Luxembourg', 'LU87654321', '20087654321', 'B654321', 'EUR');
INSERT INTO SANY_EPO_LDT VALUES (2024, 1, '2024-01-01', '2024-06-30'), (2024, 2, '2024-07-01', '2024-12-31');
INSERT INTO COMPTES VALUES ('401000', 'Fournisseurs', 'Passif'), ('606000', 'Achats', 'Charge'), ('512000', 'Banque', 'Actif');
INSERT INTO JOURNAUX VALUES ('ACH', 'Achats', 'Achats', 0), ('CONSO', 'Consolidation', 'OD', 1);
INSERT INTO ECRITURES VALUES
  ('ACH', 'A001', 2024, 1, '2024-02-01', '606000', 'Facture A001', 250, 0),
  ('ACH', 'A001', 2024, 1, '2024-02-01', '401000', 'Facture A001', 0, 250),
  ('ACH', 'A002', 2024, 2, '2024-08-01', '401000', 'Paiement A001', 250, 0),
  ('ACH', 'A002', 2024, 2, '2024-08-01', '512000', 'Paiement A001', 0, 250);
