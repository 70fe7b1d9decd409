<?xml version="1.0" encoding="utf-8"?>
<!--
	Complete report, questions and answers: the chosen answers of the business risk profile and
	of each area of the assessment.
-->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
	<xsl:output method="html" encoding="utf-8" indent="yes" />

	<xsl:template match="/QuestionAnswerTable">
		<table width="100%">
			<tr><th width="60%"><xsl:value-of select="QuestionTitle" /></th><th><xsl:value-of select="AnswerTitle" /></th></tr>
			<xsl:for-each select="Section[Question]">
				<tr><th colspan="2"><xsl:value-of select="Title" /></th></tr>
				<xsl:for-each select="Question">
					<tr><td><xsl:value-of select="questionText" /></td><td><xsl:value-of select="answerText" /></td></tr>
				</xsl:for-each>
			</xsl:for-each>
		</table>
	</xsl:template>
</xsl:stylesheet>
