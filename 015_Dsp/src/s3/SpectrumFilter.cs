/*
 * A filter that owns one settings object (trar) and uses it to turn a run of input samples into
 * two parallel output arrays, and that also decides whether it acts as a unity filter. vbbm reads
 * bmk.xqxr samples, passes them to trar.nqxx, splits each returned point into its mkmp and mkmo
 * values and hands both arrays to result.wwln. ysby writes a block of version 0, a flag, the base
 * state and then the settings, and ysbz reads that same layout back.
 */
namespace s3 {
    using System;
    using ALSAZO.GLI;
    public partial class SpectrumFilter : s3.cdeo, s3.cdir, s3.cdis, s3.cdit, s3.cdiu, s3.cdiw, s3.cdiy {
        public SpectrumFilter() {
            this.trar = new s3.cdel();
        }

        public SpectrumFilter Duplicate() {
            SpectrumFilter copy = new SpectrumFilter();
            // The base state is copied through the cdeo-typed overload first; the settings are
            // then set to the object that trar.nqxx() returns.
            vbbl((s3.cdeo)copy);
            copy.FilterSettings = trar.nqxx();
            return copy;
        }

        public s3.cdel FilterSettings {
            get {
                return this.trar;
            }

            set {
                this.trar = value;
            }
        }

        public override s3.cdeh jogb {
            get {
                return s3.cdeh.xykv;
            }
        }

        public override s3.cdfs vbbm(s3.cdex bmk) {
            s3.cdfs result = vbbl(bmk);
            // When idcr is set, the result from vbbl is returned without the samples being
            // processed.
            if (!this.idcr) {
                double[] samples = new double[bmk.xqxr];
                for (int index = 0; index < samples.Length; index++) {
                    samples[index] = bmk.uxvz(index);
                }

                s3.cdha[] points;
                // The later loop indexes points up to samples.Length, so nqxx must return at least
                // that many points.
                trar.nqxx(samples, out points);
                double[] firstValues = new double[samples.Length];
                double[] secondValues = new double[samples.Length];
                for (int index = 0; index < samples.Length; index++) {
                    firstValues[index] = points[index].mkmp;
                    secondValues[index] = points[index].mkmo;
                }

                result.wwln(bmk.oygc(), firstValues, secondValues, 0d);
            }

            return result;
        }

        public override bool vbbl(bool bmp) {
            // The xoyy and kwjs outcomes of cev settle the answer; any other outcome is left to
            // trar.cek.
            switch (cev(bmp)) {
                case s3.cdeo.IsUnityFilterBaseReturn.xoyy:
                    return true;
                case s3.cdeo.IsUnityFilterBaseReturn.kwjs:
                    return false;
            }

            return trar.cek();
        }

        public override System.Int32 ysbz(s3.cdjb bkp) {
            System.Int64 start = bkp.mqun();
            System.Int32 length = bkp.mqvb();
            if (length <= 0) {
                return -1;
            }

            System.Int16 version = bkp.mquz();
            // Any version other than 0 returns -1 here, before the stream is moved to start +
            // length.
            if (version < 0 || version > 0) {
                return -1;
            }

            System.Int16 flag = bkp.mquz();
            // A negative flag skips the base and settings reads, but the stream is still moved
            // past the whole block.
            if (flag >= 0) {
                if (vbbl(bkp) != 0) {
                    bkp.mquo(start + length);
                    return -1;
                }

                if (trar.ysbz(bkp) != 0) {
                    bkp.mquo(start + length);
                    return -1;
                }
            }

            bkp.mquo(start + length);
            return 0;
        }

        public override void ysby(s3.cdjc bjq) {
            // The writes go between ygic and ygid on a cdja wrapping bjq, in the same order that
            // ysbz reads them.
            s3.cdja block = new s3.cdja(bjq);
            block.ygic();
            System.Int16 version = 0;
            bjq.mquq(version);
            System.Int16 flag = 0;
            bjq.mquq(flag);
            vbbl(bjq);
            trar.ysby(bjq);
            block.ygid();
        }

        public override System.Object xyin() {
            return Duplicate();
        }
    }

}
