-- Mikro ERP şeması: SQL Server stand-in'inin (mikro_sqlserver.py) SQLite'ta kurduğu tablolar.
-- Gerçek Mikro tablo ve kolon adları; yalnızca Syrorix'in okuduğu ve yazdığı kolonlar.
-- Tarihler 'yyyy-MM-dd HH:mm:ss.fff' metni olarak tutulur (programın metin karşılaştırmaları doğru sıralar).

CREATE TABLE STOKLAR (
    sto_kod NVARCHAR(25) PRIMARY KEY,
    sto_isim NVARCHAR(127) NOT NULL DEFAULT '',
    sto_kisa_ismi NVARCHAR(25) NOT NULL DEFAULT '',
    sto_birim1_ad NVARCHAR(10) NOT NULL DEFAULT 'ADET',
    sto_birim1_katsayi FLOAT NOT NULL DEFAULT 1,
    sto_birim2_katsayi FLOAT NOT NULL DEFAULT 0,
    sto_birim3_katsayi FLOAT NOT NULL DEFAULT 0,
    sto_birim4_katsayi FLOAT NOT NULL DEFAULT 0,
    sto_perakende_vergi TINYINT NOT NULL DEFAULT 0,
    sto_reyon_kodu NVARCHAR(25) NOT NULL DEFAULT '',
    sto_anagrup_kod NVARCHAR(25) NOT NULL DEFAULT '',
    sto_marka_kodu NVARCHAR(25) NOT NULL DEFAULT '',
    sto_pasif_fl BIT NOT NULL DEFAULT 0,
    sto_lastup_date DATETIME NOT NULL
);

CREATE TABLE STOK_SATIS_FIYAT_LISTELERI (
    sfiyat_stokkod NVARCHAR(25) NOT NULL,
    sfiyat_listesirano INT NOT NULL,
    sfiyat_deposirano INT NOT NULL DEFAULT 0,
    sfiyat_fiyati FLOAT NOT NULL
);

CREATE TABLE BARKOD_TANIMLARI (
    bar_kodu NVARCHAR(50) PRIMARY KEY,
    bar_stokkodu NVARCHAR(25) NOT NULL,
    bar_birimpntr TINYINT NOT NULL DEFAULT 1,
    bar_icerigi TINYINT NOT NULL DEFAULT 0
);

CREATE TABLE CARI_HESAPLAR (
    cari_Guid NVARCHAR(36),
    cari_kod NVARCHAR(25) PRIMARY KEY,
    cari_unvan1 NVARCHAR(127) NOT NULL DEFAULT '',
    cari_vdaire_adi NVARCHAR(50) NOT NULL DEFAULT '',
    cari_vdaire_no NVARCHAR(15) NOT NULL DEFAULT '',
    cari_CepTel NVARCHAR(20) NOT NULL DEFAULT '',
    cari_efatura_fl BIT NOT NULL DEFAULT 0,
    cari_eirsaliye_fl BIT NOT NULL DEFAULT 0,
    cari_satis_fk TINYINT NOT NULL DEFAULT 1,
    cari_lastup_date DATETIME NOT NULL
);

CREATE TABLE CARI_HESAP_ADRESLERI (
    adr_cari_kod NVARCHAR(25) NOT NULL,
    adr_adres_no INT NOT NULL,
    adr_cadde NVARCHAR(50) NOT NULL DEFAULT '',
    adr_mahalle NVARCHAR(50) NOT NULL DEFAULT '',
    adr_sokak NVARCHAR(50) NOT NULL DEFAULT '',
    adr_Apt_No NVARCHAR(10) NOT NULL DEFAULT '',
    adr_Daire_No NVARCHAR(10) NOT NULL DEFAULT '',
    adr_posta_kodu NVARCHAR(8) NOT NULL DEFAULT '',
    adr_ilce NVARCHAR(50) NOT NULL DEFAULT '',
    adr_il NVARCHAR(50) NOT NULL DEFAULT '',
    adr_ulke NVARCHAR(50) NOT NULL DEFAULT '',
    adr_iptal BIT NOT NULL DEFAULT 0
);

CREATE TABLE DEPOLAR (dep_no INT PRIMARY KEY, dep_adi NVARCHAR(50) NOT NULL DEFAULT '');
CREATE TABLE SORUMLULUK_MERKEZLERI (som_kod NVARCHAR(25) PRIMARY KEY, som_isim NVARCHAR(40) NOT NULL DEFAULT '');
CREATE TABLE PROJELER (pro_kodu NVARCHAR(25) PRIMARY KEY, pro_adi NVARCHAR(40) NOT NULL DEFAULT '');
CREATE TABLE KASALAR (kas_kod NVARCHAR(25) PRIMARY KEY, kas_isim NVARCHAR(40) NOT NULL DEFAULT '', kas_tip TINYINT NOT NULL DEFAULT 0);
CREATE TABLE BANKALAR (ban_kod NVARCHAR(25) PRIMARY KEY, ban_ismi NVARCHAR(50) NOT NULL DEFAULT '');

-- Stand-in'in kendi tablosu: Mikro'da firma bazında tutulan KDV yüzdeleri (dbo.fn_VergiYuzde bunu okur)
CREATE TABLE VERGI_YUZDELERI (vrg_pntr INT PRIMARY KEY, vrg_yuzde FLOAT NOT NULL);
INSERT INTO VERGI_YUZDELERI VALUES (0, 0), (1, 0), (2, 1), (3, 10), (4, 20), (5, 0), (6, 0), (7, 0), (8, 0), (9, 0), (10, 0),
    (11, 0), (12, 0), (13, 0), (14, 0), (15, 0), (16, 0), (17, 0), (18, 0), (19, 0), (20, 0);

-- Satış aktarımının yazdığı hareket tabloları
CREATE TABLE STOK_HAREKETLERI (
    sth_Guid NVARCHAR(36) PRIMARY KEY,
    sth_tarih DATETIME NOT NULL,
    sth_tip TINYINT NOT NULL,
    sth_normal_iade TINYINT NOT NULL,
    sth_evraktip TINYINT NOT NULL,
    sth_evrakno_seri NVARCHAR(20) NOT NULL,
    sth_evrakno_sira INT NOT NULL,
    sth_satirno INT NOT NULL,
    sth_belge_no NVARCHAR(50) NOT NULL DEFAULT '',
    sth_stok_kod NVARCHAR(25) NOT NULL,
    sth_cari_kodu NVARCHAR(25) NOT NULL DEFAULT '',
    sth_miktar FLOAT NOT NULL,
    sth_tutar FLOAT NOT NULL,
    sth_vergi_pntr TINYINT NOT NULL,
    sth_vergi FLOAT NOT NULL,
    sth_giris_depo_no INT NOT NULL DEFAULT 0,
    sth_cikis_depo_no INT NOT NULL DEFAULT 0,
    sth_stok_srm_merkezi NVARCHAR(25) NOT NULL DEFAULT '',
    sth_proje_kodu NVARCHAR(25) NOT NULL DEFAULT '',
    sth_fat_uid NVARCHAR(36),
    sth_create_user INT NOT NULL,
    sth_create_date DATETIME NOT NULL
);

CREATE TABLE CARI_HESAP_HAREKETLERI (
    cha_Guid NVARCHAR(36) PRIMARY KEY,
    cha_tarihi DATETIME NOT NULL,
    cha_evrak_tip TINYINT NOT NULL,
    cha_evrakno_seri NVARCHAR(20) NOT NULL,
    cha_evrakno_sira INT NOT NULL,
    cha_satir_no INT NOT NULL,
    cha_belge_no NVARCHAR(50) NOT NULL DEFAULT '',
    cha_tip TINYINT NOT NULL,
    cha_normal_Iade TINYINT NOT NULL,
    cha_kod NVARCHAR(25) NOT NULL,
    cha_kasa_hizmet TINYINT NOT NULL DEFAULT 0,
    cha_kasa_hizkod NVARCHAR(25) NOT NULL DEFAULT '',
    cha_meblag FLOAT NOT NULL,
    cha_aratoplam FLOAT NOT NULL DEFAULT 0,
    cha_vergi1 FLOAT NOT NULL DEFAULT 0,
    cha_srmrkkodu NVARCHAR(25) NOT NULL DEFAULT '',
    cha_projekodu NVARCHAR(25) NOT NULL DEFAULT '',
    cha_aciklama NVARCHAR(127) NOT NULL DEFAULT '',
    cha_create_user INT NOT NULL,
    cha_create_date DATETIME NOT NULL
);
