-- Örnek Mikro verisi: README'deki başlangıç için (mikro_sqlserver.py --data stubs/sample-mikro.sql)
INSERT INTO DEPOLAR VALUES (1, 'Merkez Depo'), (2, 'Kadıköy Depo');
INSERT INTO SORUMLULUK_MERKEZLERI VALUES ('SM01', 'Merkez Mağaza'), ('SM02', 'Kadıköy Mağaza');
INSERT INTO PROJELER VALUES ('PRJ01', 'Perakende'), ('PRJ02', 'Toptan');
INSERT INTO KASALAR VALUES ('K01', 'Merkez Nakit Kasa', 0), ('K02', 'Kadıköy Nakit Kasa', 0), ('C01', 'Çek Kasası', 1), ('S01', 'Senet Kasası', 3);
INSERT INTO BANKALAR VALUES ('B01', 'Ziraat Bankası POS'), ('B02', 'Garanti BBVA POS');

INSERT INTO STOKLAR (sto_kod, sto_isim, sto_kisa_ismi, sto_birim1_ad, sto_birim2_katsayi, sto_perakende_vergi, sto_reyon_kodu, sto_anagrup_kod, sto_marka_kodu, sto_lastup_date) VALUES
    ('ST001', 'Türk Kahvesi 100 g', 'Türk Kahvesi', 'ADET', 12, 4, '2', '3', 'KAHVECI', '2026-12-01 09:00:00.000'),
    ('ST002', 'Çay 1 kg', '', 'ADET', 0, 3, '', '', '', '2026-12-02 09:00:00.000'),
    ('ST003', 'Şeker 5 kg', 'Şeker', 'ADET', 0, 3, '', '', '', '2026-12-03 09:00:00.000');
INSERT INTO STOK_SATIS_FIYAT_LISTELERI VALUES ('ST001', 1, 0, 85.5), ('ST001', 1, 2, 89.9), ('ST002', 1, 0, 240), ('ST003', 1, 0, 199.95);
INSERT INTO BARKOD_TANIMLARI VALUES ('8690000000011', 'ST001', 1, 0), ('8690000000012', 'ST001', 2, 0), ('8690000000028', 'ST002', 1, 0);

INSERT INTO CARI_HESAPLAR (cari_Guid, cari_kod, cari_unvan1, cari_vdaire_adi, cari_vdaire_no, cari_CepTel, cari_efatura_fl, cari_satis_fk, cari_lastup_date) VALUES
    ('6f1c7c52-0d3e-4a8e-9a55-0b9a1d2c3e01', '120.0001', 'Perakende Satış Carisi', '', '', '', 0, 1, '2026-12-01 10:00:00.000'),
    ('6f1c7c52-0d3e-4a8e-9a55-0b9a1d2c3e02', '120.0002', 'Yıldız Gıda Ltd. Şti.', 'Kadıköy', '1234567890', '05321234567', 1, 2, '2026-12-02 10:00:00.000');
INSERT INTO CARI_HESAP_ADRESLERI (adr_cari_kod, adr_adres_no, adr_cadde, adr_mahalle, adr_sokak, adr_Apt_No, adr_posta_kodu, adr_ilce, adr_il, adr_ulke) VALUES
    ('120.0002', 1, 'Bağdat Cad.', 'Caddebostan Mah.', 'Gül Sok.', '5', '34728', 'Kadıköy', 'İstanbul', 'Türkiye');
