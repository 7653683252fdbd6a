/*
 * Displays a key string in a dialog. Callers pass the key through the write-only EmbeddableKey
 * property after construction. One button copies the text box contents to the clipboard, and the
 * other sets DialogResult from a looked-up value.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using A;

namespace Arction.Licensing
{
    public class FormShowEmbeddableKey : Form
    {
        private IContainer components;
        private TextBox textBox1;
        private Label label1;
        private Button button1;
        private Label label2;
        private Button button2;

        public FormShowEmbeddableKey()
        {
            this.InitializeComponent();
        }
        private void button1_Click(object sender, EventArgs e)
        {
            this.DialogResult = (DialogResult)A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(6957);
        }
        /// <summary>
        /// The value goes straight into textBox1, so it can only be set after the constructor has
        /// run InitializeComponent.
        /// </summary>
        internal string EmbeddableKey
        {
            set
            {
                this.textBox1.Text = value;
            }
        }
        private void button2_Click(object sender, EventArgs e)
        {
            // This copies what the text box holds at click time, including any user edits, not
            // only the value passed to EmbeddableKey.
            Clipboard.SetData(DataFormats.Text, textBox1.Text);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.textBox1 = new TextBox();
            this.label1 = new Label();
            this.button1 = new Button();
            this.label2 = new Label();
            this.button2 = new Button();
            SuspendLayout();
            this.textBox1.Location = new System.Drawing.Point(12, 73);
            this.textBox1.Name = A.cd545e86aaea86072679351f3a5372622.cf9084e829cc9d7770871fc0db3861b9f(3361);
            this.textBox1.Size = new System.Drawing.Size(363, 39);
            this.textBox1.TabIndex = A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(6977);
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 23);
            this.label1.Name = A.cd545e86aaea86072679351f3a5372622.cf9084e829cc9d7770871fc0db3861b9f(3396);
            this.label1.Size = new System.Drawing.Size(50, 20);
            this.label1.TabIndex = A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7001);
            this.label1.Text = A.cd545e86aaea86072679351f3a5372622.cf9084e829cc9d7770871fc0db3861b9f(9227);
            this.button1.Location = new System.Drawing.Point(300, 128);
            this.button1.Name = A.cd545e86aaea86072679351f3a5372622.cf9084e829cc9d7770871fc0db3861b9f(3438);
            this.button1.Size = new System.Drawing.Size(82, 34);
            this.button1.TabIndex = A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7021);
            this.button1.Text = A.cd545e86aaea86072679351f3a5372622.cf9084e829cc9d7770871fc0db3861b9f(3455);
            this.button1.UseVisualStyleBackColor = A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7025) != 0;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.label2.AutoSize = A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7029) != 0;
            this.label2.Font = new Font(cd545e86aaea86072679351f3a5372622.cf9084e829cc9d7770871fc0db3861b9f(3498), A.c583c0cad19048044beb7a39043137778.c4bfb0d3578439fcc465fe8c7fb019555(7033), (FontStyle)A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7037), (GraphicsUnit)A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7041), (byte)A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7045));
            this.label2.Location = new System.Drawing.Point(12, 46);
            this.label2.Name = A.cd545e86aaea86072679351f3a5372622.cf9084e829cc9d7770871fc0db3861b9f(3539);
            this.label2.Size = new System.Drawing.Size(327, 20);
            this.label2.TabIndex = A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7065);
            this.label2.Text = A.cd545e86aaea86072679351f3a5372622.cf9084e829cc9d7770871fc0db3861b9f(9272);
            this.button2.Location = new System.Drawing.Point(12, 128);
            this.button2.Name = A.cd545e86aaea86072679351f3a5372622.cf9084e829cc9d7770871fc0db3861b9f(9349);
            this.button2.Size = new System.Drawing.Size(172, 34);
            this.button2.TabIndex = A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7085);
            this.button2.Text = A.cd545e86aaea86072679351f3a5372622.cf9084e829cc9d7770871fc0db3861b9f(9370);
            this.button2.UseVisualStyleBackColor = A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7089) != 0;
            this.button2.Click += new EventHandler(button2_Click);
            this.AutoScaleDimensions = new SizeF(A.c583c0cad19048044beb7a39043137778.c4bfb0d3578439fcc465fe8c7fb019555(7093), A.c583c0cad19048044beb7a39043137778.c4bfb0d3578439fcc465fe8c7fb019555(7097));
            this.AutoScaleMode = (AutoScaleMode)A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7101);
            ClientSize = new Size(A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7105), A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7109));
            Controls.Add(this.button2);
            Controls.Add(this.label2);
            Controls.Add(this.button1);
            Controls.Add(this.label1);
            Controls.Add(this.textBox1);
            FormBorderStyle = (FormBorderStyle)A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7113);
            this.Name = A.cd545e86aaea86072679351f3a5372622.cf9084e829cc9d7770871fc0db3861b9f(3864);
            Text = A.cd545e86aaea86072679351f3a5372622.cf9084e829cc9d7770871fc0db3861b9f(9405);
            ResumeLayout(A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7117) != 0);
            PerformLayout();
        }
    }
}
